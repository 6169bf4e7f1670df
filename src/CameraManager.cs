/*
 * Fits the main orthographic camera to the screen aspect ratio at start and on every screen
 * change, and hands the result to the level editor as its default size.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	static CameraManager iCameraManager;
	
	public float horizontalResolution = 1920;

	public static CameraManager instance
	{
		get
		{
			if (!iCameraManager)
			{
				iCameraManager = FindObjectOfType(typeof(CameraManager)) as CameraManager;
				if (!iCameraManager)
					Debug.LogError("No active instance of CameraManager script was fount");
			}
			return iCameraManager;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		SetScale();
		Utilities.instance.onScreenChange += SetScale;
	}

	public void SetScale()
	{
		float aspect = (float)Screen.width / Screen.height;
		// For 1080x1920, aspect is 0.5625 and size is 1920 / 0.5625 / 200 ≈ 17.1; screens wider
		// than 0.6 get 2 more.
		Camera.main.orthographicSize = horizontalResolution / aspect / 200f;
		if (aspect > 0.6)
		{
			Camera.main.orthographicSize += 2;
		}
		EditLevelStateManager.instance.defaultCameraOrthographicSize = Camera.main.orthographicSize;
	}
}
