using UnityEngine;

/// <summary>
/// The first finger's state, read from Input once a frame before the scripts that use it (hence
/// the early execution order). The state is static; one InputManager in the scene updates it.
/// </summary>
[DefaultExecutionOrder(-1000)]
public class InputManager : MonoBehaviour {
	// A press released sooner than this without moving is a tap; the editor picks an item up after
	// 0.5 s.
	const float maxTapTime = 0.5f;

	static Vector2 startScreenPosition;
	static Vector2 currentScreenPosition;
	static bool moved;
	static bool tap;

	public static bool IsFingerDown { get; private set; }
	/// <summary>
	/// Seconds since the press began, 0 on the press frame.
	/// </summary>
	public static float FingerDownTime { get; private set; }
	/// <summary>
	/// Moved since the last frame.
	/// </summary>
	public static bool IsFingerMoving { get; private set; }
	/// <summary>
	/// True on the release frame only; the finger positions still hold their last values then.
	/// </summary>
	public static bool InputJustEnded { get; private set; }
	public static Vector2 StartWorldFingerPosition { get; private set; }
	public static Vector2 CurrentWorldFingerPosition { get; private set; }

	public static bool Tap() {
		return tap;
	}

	public static bool Holding() {
		return IsFingerDown;
	}

	/// <summary>
	/// Moved farther than a fiftieth of the screen width from the press point since the press.
	/// </summary>
	public static bool FingerMoved() {
		return moved;
	}

	/// <summary>
	/// Offset in screen pixels from the press point; zero with no finger down.
	/// </summary>
	public static Vector2 FingerMovementVector() {
		return IsFingerDown ? currentScreenPosition - startScreenPosition : Vector2.zero;
	}

	void Awake() {
		// A new scene starts with no finger down.
		IsFingerDown = IsFingerMoving = InputJustEnded = moved = tap = false;
		FingerDownTime = 0;
	}

	void Update() {
		bool wasDown = IsFingerDown;
		IsFingerDown = false;
		IsFingerMoving = false;
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			IsFingerDown = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
			if (!wasDown) {
				startScreenPosition = currentScreenPosition = touch.position;
				StartWorldFingerPosition = Camera.main.ScreenToWorldPoint(touch.position);
				moved = false;
				FingerDownTime = 0;
			} else {
				FingerDownTime += Time.unscaledDeltaTime;
				IsFingerMoving = touch.position != currentScreenPosition;
			}
			currentScreenPosition = touch.position;
			CurrentWorldFingerPosition = Camera.main.ScreenToWorldPoint(touch.position);
			if ((currentScreenPosition - startScreenPosition).magnitude > Screen.width / 50f)
				moved = true;
		}
		InputJustEnded = wasDown && !IsFingerDown;
		tap = InputJustEnded && !moved && FingerDownTime < maxTapTime;
	}
}
