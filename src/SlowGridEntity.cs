using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slow zone: on entry it slows the player and switches to the SLOW sound snapshot, and restores
/// the NORMAL snapshot on exit.
/// </summary>
public class SlowGridEntity : GridEntity {

	/// <summary>
	/// Generates a new encoded mask for the SlowGridEntity
	/// </summary>
	/// <returns>Encoded string with the parameters</returns>
	/// <param name="startPos">Start position of SlowGridEntity.</param>
	/// <param name="endPos">End position of SlowGridEntity.</param>
	public static string GenerateEncoding(Vector3 startPos, Vector3 endPos) {
		return Encode(startPos, endPos);
	}
	
	/// <summary>
	/// Finishes the setup of the SlowGridEntity with a gridEntityEncoding string
	/// </summary>
	/// <param name="gridEntityEncoding">Encoded string of parameters.</param>
	public override void SetUpGridEntity(string gridEntityEncoding) {
		this.gameObject.tag = "SlowGridEntity";
		base.gameObject.name = this.gameObject.tag;
		this.GetComponent<MeshRenderer>().material = GridManager.GetInstance().slowMaterial;
		this.gameObject.AddComponent<ColorSelector>().key = "antracite";
		// The base set-up runs before the collider is added, so the collider uses the final scale.
		base.SetUpGridEntity(gridEntityEncoding);
		collidable = this.gameObject.AddComponent<RectCollidable>();
		((RectCollidable)collidable).SetSize(this.transform.localScale);
		collidable.onCollidableEnter += OnEnter;
		Vector3 v = this.transform.position;
		// Slow zones sit at z = 0.2, behind locks and the player.
		v.z = 0.2f;
		this.transform.position = v;
	}

	/// <summary>
	/// Generates a new game object with a SlowGridEntity component in it with position and scale.
	/// </summary>
	/// <returns>The generated SlowGridEntity</returns>
	/// <param name="position">Position of the new gameobject.</param>
	/// <param name="scale">Scale of the new gameObject.</param>
	/// <param name="gridEntityEncoding">Grid entity encoding.</param>
	public static GridEntity Generate(Vector3 position, Vector3 scale, string gridEntityEncoding) {
		GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
		obj.transform.position = position;
		obj.transform.localScale = scale;
		SlowGridEntity gridEntity = obj.AddComponent<SlowGridEntity> ();
		gridEntity.SetUpGridEntity (gridEntityEncoding);
		return gridEntity;
	}

	IEnumerator Start () {
		// Waits until every remote parameter has synced; nothing runs after the wait.
		yield return new WaitUntil(() => {return RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync;});
		
	}

	private bool inside = false;
	private void Update() {
		if(inside) {
			// Exit is tested with the same point the enter test uses, position plus scale, which
			// is the cell ahead of the player.
			if(!collidable.IsPointInside(PlayStateManager.instance.player.transform.position + PlayStateManager.instance.player.transform.localScale)) {
				SoundManager.SwitchSnapShot(SelectedSnapshot.NORMAL);
				inside = false;
			}
		}
	}

	public void OnEnter() {
		if(SoundManager.CurrentlySelectedSnapshot != SelectedSnapshot.SLOW) {
			SoundManager.SwitchSnapShot(SelectedSnapshot.SLOW);
		}
		inside = true;
		// Only the speed is lowered here; leaving the zone does not restore it.
		GridManager.GetInstance().player.Speed = GameManager.Instance.slowSpeed;
	}

	public override void ToggleEntity() {

	}

	public static string Encode(Vector3 startPos, Vector3 endPos) {
		string encodedString = string.Empty;
		encodedString += Utilities.IntToBase32((int)startPos.x) + string.Empty + Utilities.IntToBase32((int)startPos.y);
		encodedString += "/";
		encodedString += Utilities.IntToBase32((int)endPos.x) + string.Empty + Utilities.IntToBase32((int)endPos.y);
		// Type id 0 marks a slow zone.
		encodedString += "/0";
		return encodedString;
	}
}
