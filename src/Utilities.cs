/*
 * Shared helper MonoBehaviour that other code reaches through a lazily found scene instance. It
 * wraps touch and raycast queries, turns calibrated accelerometer readings into stepped axis
 * values, converts integers to and from hex and a 32-digit text form, and runs repeating, delayed
 * and camera-shake coroutines. The axis tuning sits in static fields that the instance setters
 * overwrite, and the axes read zero until CalibrateAccelerometer has built the calibration matrix.
 * Update polls the screen size each frame and raises onScreenChange when it changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class Utilities : MonoBehaviour {
	public static Vector2 screenSize = Vector2.zero;
	/// <summary>
	/// Returned by GetFingerInputPos when the ray hits nothing, since a Vector3 cannot be null.
	/// </summary>
	public static Vector3 maxVector 		= new Vector3(2147483647.0f, 2147483647.0f, 2147483647.0f);
	public static Vector3 minVector 		= new Vector3(-2147483647.0f, -2147483647.0f, -2147483647.0f);
	private static Utilities 					utilities;
	public event Action 						onScreenChange;
	
	/// <summary>
	/// Finds the first active Utilities on first use and caches it; if none exists it logs an
	/// error, returns null and searches again on the next access.
	/// </summary>
	public static Utilities instance {
		get {
			if (!utilities) {
				utilities = FindObjectOfType(typeof(Utilities)) as Utilities;
				if (!utilities)
					Debug.LogError ("No active instance of the Utilities script found");
			}
			return utilities;
		}
	}

	/// <summary>
	/// Truncates toward zero onto a 0.5 grid: 1.7 becomes 3.4, then 3, then 1.5. This changes the
	/// static range that every axis read shares.
	/// </summary>
	public void SetRange(float _range){
		range = _range;
		range = (int)(range * 2.0f) / 2.0f;
	}

	/// <summary>
	/// Stores 10 to the given power, so 2 gives 100 and axis values then move in steps of 0.01.
	/// </summary>
	public void SetSensibility(float _sensibility){
		sensibility = Mathf.Pow(10.0f, _sensibility);
	}

	public void SetSpeed(float _speed){
		speed = _speed;
		speed = (int)(speed * 2.0f) / 2.0f;
	}

	/// <summary>
	/// Sets all three tuning values from one level: 3 gives sensibility 1000, range 2.5 and speed
	/// 2.5.
	/// </summary>
	public void SetDifficulty(int _difficulty){
		sensibility = Mathf.Pow(10.0f, _difficulty);
		range = _difficulty / 2.0f + 1;
		speed = _difficulty / 2.0f + 1;
	}

	/// <summary>
	/// onScreenChange is raised only from this per-frame poll.
	/// </summary>
	void Update(){
		ScreenChange();
	}

	#region Create

	/// <summary>
	/// Instantiates the prefab with no rotation; the Create overloads return the copy's GameObject
	/// instead.
	/// </summary>
	public static Transform CreateAsTransform(Transform toCreate, Vector3 position){
		return Instantiate(toCreate, position, Quaternion.identity);
	}

	public static Transform CreateAsTransform(Transform toCreate, Vector3 position, Quaternion rotation){
		return Instantiate(toCreate, position, rotation);
	}

	public static GameObject Create(Transform toCreate, Vector3 position){
		return Instantiate(toCreate, position, Quaternion.identity).gameObject;
	}

	public static GameObject Create(Transform toCreate, Vector3 position, Quaternion rotation){
		return Instantiate(toCreate, position, rotation).gameObject;
	}

	#endregion

	#region Input

	/// <summary>
	/// Raycasts all UI raycasters at the mouse position and reports any hit; needs an EventSystem
	/// in the scene.
	/// </summary>
	public static bool IsPointerOverUIObject() {
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		return results.Count > 0;
	}

	public static bool GetAnyButtonInput(){
		if (Input.touchCount > 0)
			return true;
		return false;
	}

	/// <summary>
	/// Checks only the first touch, and is true only on the frame it begins.
	/// </summary>
	public static bool GetFingerInputDown(){
		if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
			return true;
		return false;
	}

	/// <summary>
	/// True while the first touch is held, moving or still, so false on its begin and end frames.
	/// </summary>
	public static bool GetFingerInput(){
		if (Input.touchCount > 0 && (Input.touches[0].phase == TouchPhase.Moved 
		                             || Input.touches[0].phase == TouchPhase.Stationary))
			return true;
		return false;
	}

	public static bool GetFingerInputEnd(){
		if (Input.touchCount > 0 && (Input.touches[0].phase == TouchPhase.Ended 
		                             || Input.touches[0].phase == TouchPhase.Canceled))
			return true;
		return false;
	}
	
	/// <summary>
	/// Returns the hit object's transform position, not the hit point, for the first collider
	/// within 1000 units; expects an active touch.
	/// </summary>
	public static Vector3 GetFingerInputPos(){
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
		if (Physics.Raycast(ray, out hit, 1000.0f))
			return hit.collider.gameObject.transform.position;
		return maxVector;
	}

	/// <summary>
	/// Depth 0 puts the point in the camera's own plane, so x and y follow the finger with an
	/// orthographic camera.
	/// </summary>
	public static Vector3 GetWorldFingerPos(){
		Vector3 screenPos = new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 0);
		return Camera.main.ScreenToWorldPoint (screenPos);
	}

	public static Vector3 GetScreenFingerPos(){
		return new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 0);
	}

	/// <summary>
	/// Rounds x and y to whole units and fixes z at 10; halves go to the even neighbour, so 2.5
	/// gives 2.
	/// </summary>
	public static Vector3 GetWorldFingerPosInt(){
		Vector3 screenPos = new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 0);
		screenPos = Camera.main.ScreenToWorldPoint(screenPos);
		return new Vector3(Utilities.RoundToInt(screenPos.x), Utilities.RoundToInt(screenPos.y), 10);
	}

	public static  GameObject GetObjectAtFingerInput(){
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
		
		if (Physics.Raycast(ray, out hit, 1000.0f))
			return hit.collider.gameObject;
		return null;
	}

	/// <summary>
	/// Collects every collider under every touch, so an object under two touches appears twice;
	/// with no touches the list is empty.
	/// </summary>
	public static List<GameObject> GetObjectsAtFingerInput(){
		List<GameObject> objects = new List<GameObject>();
		foreach (Touch _t in Input.touches) {

			Ray ray = Camera.main.ScreenPointToRay(_t.position);
			RaycastHit[] hits = Physics.RaycastAll(ray, 1000.0f);

			foreach (RaycastHit hit in hits)
				objects.Add(hit.collider.gameObject);
		}

		return objects;
	}

	public static Transform GetTransformAtFingerInput(){
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
		
		if (Physics.Raycast(ray, out hit, 1000.0f))
			return hit.collider.gameObject.transform;
		return null;
	}

	public static List<Transform> GetTransformsAtFingerInput(){
		List<Transform> transforms = new List<Transform>();
		foreach (Touch _t in Input.touches) {
			
			Ray ray = Camera.main.ScreenPointToRay(_t.position);
			RaycastHit[] hits = Physics.RaycastAll(ray, 1000.0f);
			
			foreach (RaycastHit hit in hits)
				transforms.Add(hit.collider.gameObject.transform);
		}
		
		return transforms;
	}

	#endregion

	#region Accelerometer

	/// <summary>
	/// Range scales the reading before clamping, speed scales the clamped value, and 1/sensibility
	/// is the output step.
	/// </summary>
	private static float range = 2.0f;
	private static float sensibility = 10.0f;
	private static float speed = 3.0f;

	/// <summary>
	/// With the defaults, a calibrated x of 0.123 gives 0.246, then 0.738, then 7.38 truncated to
	/// 7, so 0.7; the result stays within plus or minus speed.
	/// </summary>
	public static float GetHorizontalAxis(){
		float 	axis = 0.0f;
		axis = Mathf.Clamp (GetAccelerometer().x * range, -1.0f, 1.0f);
		axis *= speed;
		axis = (int)(axis * sensibility) / sensibility;
		return axis;
	}

	public static float GetVerticalAxis(){
		float 	axis = 0.0f;
		axis = Mathf.Clamp (GetAccelerometer().y * range, -1.0f, 1.0f);
		axis *= speed;
		axis = (int)(axis * sensibility) / sensibility;
		return axis;
	}

	/// <summary>
	/// Uses only the sign of the calibrated x; zero, as before calibration, gives 0.
	/// </summary>
	public static float GetHorizontalAxisRaw(){
		float axis = 0.0f;
		if (GetAccelerometer().x > 0.0f)
			axis = 1.0f;
		else if (GetAccelerometer().x < 0.0f)
			axis = -1.0f;
		else
			axis = 0.0f;
		return axis;
	}

	public static float GetVerticalAxisRaw(){
		float axis = 0.0f;
		if (GetAccelerometer().y > 0.0f)
			axis = 1.0f;
		else if (GetAccelerometer().y < 0.0f)
			axis = -1.0f;
		else
			axis = 0.0f;
		return axis;
	}

	private static Vector3 wantedDeadZone = Vector3.zero;
	/// <summary>
	/// Stays the all-zero default until CalibrateAccelerometer runs, so every read before then is
	/// the zero vector.
	/// </summary>
	private static Matrix4x4 calibrationMatrix;

	/// <summary>
	/// Builds the rotation taking face-up gravity (0,0,-1) to the current reading and keeps its
	/// inverse, so later tilt is measured from this pose.
	/// </summary>
	public void CalibrateAccelerometer()	{
		wantedDeadZone = Input.acceleration;
		Quaternion rotate = Quaternion.FromToRotation (new Vector3(0, 0, -1), wantedDeadZone);
		calibrationMatrix = Matrix4x4.TRS (Vector3.zero, rotate, new Vector3(1, 1, 1)).inverse;
	}

	public static Vector3 GetAccelerometer()	{
		return calibrationMatrix.MultiplyVector (Input.acceleration);
	}

	#endregion

	#region Math

	/// <summary>
	/// Mathf.Round sends halves to the even integer: 0.5 gives 0, 1.5 gives 2.
	/// </summary>
	public static int RoundToInt(float toRound){
		return (int)Mathf.Round(toRound);
	}

	/// <summary>
	/// Maps 5 in 0..10 to 100..200 as 150; values outside extrapolate, and equal from1 and to1 give
	/// infinity or NaN.
	/// </summary>
	public static float Remap(float value, float from1, float to1, float from2, float to2) {
		return ((value - from1) / (to1 - from1)) * (to2 - from2) + from2;
	}

	/// <summary>
	/// Uppercase, no prefix; negatives come out as 32-bit two's complement, so -1 gives FFFFFFFF.
	/// </summary>
	public static string IntToHex(int input){
		return input.ToString ("X");
	}

	public static string IntToBase32(int input){
		string key = "0123456789ABCDEFGHIJKLMNOPQRSTUV";
		
		string retVal = string.Empty;
		int modulus;
		bool isNegative = false;
		
		// The sign is removed here and written later as a leading Z, which lies outside the 32
		// digits.
		if (input < 0){
			input = Mathf.Abs (input);
			isNegative = true;
		}

		// Do-while so zero still yields 0; digits are prepended, so 100 gives remainder 4, then 3,
		// making 34, and -100 gives Z34.
		do {
			modulus = input % 32;
			input /= 32;
			retVal = key [modulus] + retVal;
		} while (input > 0);
		
		if (isNegative) {
			Debug.Log(isNegative);
			retVal = "Z" + retVal;
		}
		
		return retVal;
	}

	/// <summary>
	/// Reads hex without a 0x prefix; FFFFFFFF comes back as -1, matching IntToHex. Invalid text
	/// throws.
	/// </summary>
	public static int HexToInt(string input){
		return int.Parse (input, System.Globalization.NumberStyles.HexNumber);
	}

	/// <summary>
	/// Reverses IntToBase32: 34 gives 3 times 32 plus 4, which is 100.
	/// </summary>
	public static int Base32ToInt(string input){
		string key = "0123456789ABCDEFGHIJKLMNOPQRSTUV";
		int retVal = 0;
		int index = 0;
		bool isNegative = false;
		
		// Reading input[0] makes an empty string throw.
		if (input [0] == 'Z') {
			index++;
			isNegative = true;
		}
		
		for (; index < input.Length; index++) {
			retVal *= 32;
			int value = 0;
			// Searches the digit table; an unlisted character, lowercase included, adds nothing
			// and so counts as 0.
			foreach (char _c in key) {
				if (input [index] == _c)
					retVal += value;
				value++;
			}
		}
		
		if (isNegative)
			retVal = -retVal;
		
		return retVal;
	}

	#endregion

	#region Coroutines

	/// <summary>
	/// These coroutines run on this component and stop if its GameObject is disabled or destroyed.
	/// </summary>
	public void StartRepeatingMethodCoroutine(UnityEvent action, float duration){
		StartCoroutine (RepeatingMethodCoroutine (action, duration));
	}

	public void StartDelayedMethodCoroutine(UnityEvent action, float delay){
		StartCoroutine (DelayedMethodCoroutine (action, delay));
	}

	public void StartRepeatingMethodCoroutine(Action action, float duration){
		StartCoroutine (RepeatingMethodCoroutine (action, duration));
	}

	public void StartDelayedMethodCoroutine(Action action, float delay){
		StartCoroutine (DelayedMethodCoroutine (action, delay));
	}

	public void ScreenShake(float shakeTime, float shakeDecay, float shakeIntensity){
		StartCoroutine (ScreenShakeCoroutine (shakeTime, shakeDecay, shakeIntensity));
	}

	/// <summary>
	/// Starts at intensity 0.5 and drops 0.25 each frame until it reaches 0 or 0.15 seconds pass.
	/// </summary>
	public void BaseScreenShake(){
		ScreenShake (0.15f, 0.25f, 0.5f);
	}

	/// <summary>
	/// Calls once per frame until summed frame time reaches duration: at least once for any
	/// positive duration, never for zero; 0.1 seconds at 60 fps gives about six calls.
	/// </summary>
	IEnumerator RepeatingMethodCoroutine(UnityEvent action, float duration){
		float time = 0.0f;

		while (time < duration) {
			time += Time.deltaTime;
			action.Invoke();
			yield return null;
		}
	}

	IEnumerator RepeatingMethodCoroutine(Action action, float duration){
		float time = 0.0f;
		
		while (time < duration) {
			time += Time.deltaTime;
			action();
			yield return null;
		}
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so a time scale of 0 holds the call back.
	/// </summary>
	IEnumerator DelayedMethodCoroutine(UnityEvent action, float delay){
		yield return new WaitForSeconds (delay);
		action.Invoke ();
	}

	IEnumerator DelayedMethodCoroutine(Action action, float delay){
		yield return new WaitForSeconds (delay);
		action ();
	}

	/// <summary>
	/// Intensity falls by the decay each frame, not each second, so the shake's length depends on
	/// frame rate.
	/// </summary>
	IEnumerator ScreenShakeCoroutine(float shakeTime, float shakeDecay, float shakeIntensity){
		while (shakeTime > 0.0f && shakeIntensity > 0.0f) {
			Camera.main.transform.localPosition = Vector3.zero;
			Camera.main.transform.localPosition = UnityEngine.Random.insideUnitSphere * shakeIntensity;
			shakeIntensity -= shakeDecay;
			shakeTime -= Time.deltaTime;
			yield return null;
		}

		// Resets the camera to local zero, which assumes that is its resting position.
		Camera.main.transform.localPosition = Vector3.zero;
	}

	#endregion

	/// <summary>
	/// Stores height then width; the first call only seeds it, and any later change, including
	/// rotating a non-square screen, raises the event once.
	/// </summary>
	private void ScreenChange(){
		Vector2 newSize = new Vector2 (Screen.height, Screen.width);
		if (screenSize == Vector2.zero)
			screenSize = newSize;
		if (Mathf.Abs (Vector2.Distance (newSize, screenSize)) > 0.0f) {
			screenSize = newSize;
			if (onScreenChange != null)
				onScreenChange();
		}
	}
}
