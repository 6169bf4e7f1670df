using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rectangular blocker that opens when unlocked; keyType (0 to 3) picks its colour and is written
/// as the fourth '/' field of its encoding.
/// </summary>
public class LockGridEntity : GridEntity {

	public int keyType;

	private bool setForDestroy = false;

	public static string GenerateEncoding(Vector3 startPos, Vector3 endPos) {
		return Encode(startPos, endPos);
	}

	/// <summary>
	/// Function which sets up the lock with the gridEntityEncoding string.
	/// </summary>
	/// <param name="gridEntityEncoding">Grid entity encoding.</param>
	public override void SetUpGridEntity(string gridEntityEncoding) {
		this.gameObject.tag = "LockGridEntity";
		base.gameObject.name = this.gameObject.tag;
		MeshRenderer _renderer = this.GetComponent<MeshRenderer>();
		_renderer.material = GridManager.GetInstance().normalMaterial;

		//Set key type (not visuals)
		string[] splitEncodedString = gridEntityEncoding.Split('/');
		// Encodings made by Encode(Vector3, Vector3) carry a fourth field; a shorter string keeps
		// keyType at its current value.
		if(splitEncodedString.Length > 3) {
			keyType = Utilities.HexToInt(splitEncodedString[3]);
		}
		//Positioning
		Vector3 v = this.transform.position;
		// Lifts the lock to z = -1.2 so it draws in front of the grid nodes.
		v.z = -1.2f;
		this.transform.position = v;

		ChangeLockColor();

		// Blocker collider sized to the scale, so the player cannot pass until it is removed.
		RectCollidable collidable = this.gameObject.AddComponent<RectCollidable>();
		collidable.SetSize(this.transform.localScale);
		collidable.blocker = true;
		base.SetUpGridEntity(gridEntityEncoding);
	}

	/// <summary>
	/// Generates a new LockGridEntity at position with scale and sets itself up with the gridEntityEncoding string.
	/// </summary>
	/// <returns>The generated gridEntity.</returns>
	/// <param name="position">Position of LockGridEntity</param>
	/// <param name="scale">Scale of LockGridEntity</param>
	/// <param name="gridEntityEncoding">Grid entity encoding.</param>
	public static GridEntity Generate(Vector3 position, Vector3 scale, string gridEntityEncoding) {
		GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
		obj.transform.position = position;
		obj.transform.localScale = scale;
		LockGridEntity gridEntity = obj.AddComponent<LockGridEntity>();
		gridEntity.SetUpGridEntity(gridEntityEncoding);
		return gridEntity;
	}

    /// <summary>
    /// Unlocks the lock. Method starts the respective coroutine and runs 
    /// the toggle actions.
    /// </summary>
	public void Unlock() {
		StartCoroutine(UnlockCoroutine());
		if(toggleActions != null) {
			toggleActions();
		}
	}

	/// <summary>
	/// The collider is removed a frame after the unlock starts, so the current collision pass does
	/// not see it vanish mid-step.
	/// </summary>
	private void LateUpdate() {
		if(setForDestroy) {
			Destroy(this.GetComponent<Collidable>());
			setForDestroy = false;
		}
	}

	/// <summary>
	/// Every case steps keyType to the next of 0..3 and wraps 3 back to 0; a value outside 0..3 is
	/// left unchanged.
	/// </summary>
	public override void ToggleEntity() {
		switch(keyType) {
			case 0: keyType = (keyType+ 1) % Consts.NumberOfKeyTypes; break;
			case 1: keyType = (keyType+ 1) % Consts.NumberOfKeyTypes; break;
			case 2: keyType = (keyType+ 1) % Consts.NumberOfKeyTypes; break;
			case 3: keyType = (keyType+ 1) % Consts.NumberOfKeyTypes; break;
		}
		ChangeLockColor();
		// The stored encoding is swapped for one holding the new keyType, so sharing or saving
		// keeps the colour.
		ModifyGridEntity(Encode());
	}

	public static string Encode(Vector3 startPos, Vector3 endPos) {
		string encodedString = string.Empty;
		encodedString += Utilities.IntToBase32((int)startPos.x) + string.Empty + Utilities.IntToBase32((int)startPos.y);
		encodedString += "/";
		encodedString += Utilities.IntToBase32((int)endPos.x) + string.Empty + Utilities.IntToBase32((int)endPos.y);
		// Type id 3 marks a lock; new locks start with keyType 0.
		encodedString += "/3/0";
		return encodedString;
	}

	private string Encode() {
		// Turns centre and scale back into corner cells; a lock at x = 5 with width 3 gives start
		// 4 and end 6.
		Vector3 startPos = this.transform.position - this.transform.localScale / 2f + Vector3.one / 2f;
		Vector3 endPos = this.transform.position + this.transform.localScale / 2f - Vector3.one / 2f;
		string encodedString = string.Empty;
		encodedString += Utilities.IntToBase32((int)startPos.x) + string.Empty + Utilities.IntToBase32((int)startPos.y);
		encodedString += "/";
		encodedString += Utilities.IntToBase32((int)endPos.x) + string.Empty + Utilities.IntToBase32((int)endPos.y);
		encodedString += "/3";
		encodedString += "/" + keyType;
		return encodedString;
	}

    /// <summary>
    /// A coroutine which makes the block look like it is opening by shrinking it with a bounce.
    /// </summary>
	private IEnumerator UnlockCoroutine() {
		SoundManager.SpawnSfxAudioBomb("openDoor", true);
		float t = 0;

		Vector3 scale = this.transform.localScale;
		Vector3 position = this.transform.position;
		Vector3 scaleDir;
		Vector3 moveDir;
		// Wide locks shrink along x and tall ones along y, sliding toward the grid edge nearest
		// their centre (x = 4.5 or y = 8 splits the board).
		if(scale.x >= scale.y) {
			if(position.x > 4.5f) {
				scaleDir = Vector3.right * scale.x;
				moveDir = Vector3.left * scale.x / 2;
			} else {
				scaleDir = Vector3.right * scale.x;
				moveDir = Vector3.right * scale.x / 2;
			}
		} else {
			if(position.y >= 8f) {
				scaleDir = Vector3.up * scale.y;
				moveDir = Vector3.down * scale.y / 2;
			} else {
				scaleDir = Vector3.up * scale.y;
				moveDir = Vector3.up * scale.y / 2;
			}
		}

		// The shrinking axis ends at zero, so the lock collapses onto one edge.
		Vector3 endScale = scale - scaleDir;
		Vector3 endPosition = position - moveDir;

		// Set before the tween so LateUpdate drops the collider while the lock is still moving.
		setForDestroy = true;
		while(t < 1) {
			t+= Time.deltaTime;
			this.transform.localScale = Tweening.TweenVector(t, scale, endScale, 1, Tween.BOUNCE, Ease.OUT);
			this.transform.position = Tweening.TweenVector(t, position, endPosition, 1, Tween.BOUNCE, Ease.OUT);
			yield return null;
		}
		// Only the scale is snapped at the end; the position keeps its last tweened value.
		this.transform.localScale = endScale;
	}
    /// <summary>
    /// Method which changes the Lock color according to its keytype.
    /// </summary>
	private void ChangeLockColor() {
		this.GetComponent<MeshRenderer>().material.color = ColorManager.Instance.GetColor("lock" + keyType);
	}
}
