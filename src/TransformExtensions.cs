using UnityEngine;

public static class TransformExtensions {
	/// <summary>
	/// The RectTransform of a UI object's transform.
	/// </summary>
	public static RectTransform GetRectTransform(this Transform transform) {
		return transform.GetComponent<RectTransform>();
	}
}
