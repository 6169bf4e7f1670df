/*
 * The goal node, built on the anchor behaviour. Setup records the grid's endPosition, sets the
 * color and subscribes Finish to "winning" and Close to "win". OnDestroy removes both
 * subscriptions. Each "winning" call grows and shakes the node according to the player's
 * TimeInWinZone. Close resets the rotation and reuses the anchor shrink on the player. Start plays
 * a bounce intro.
 */
using UnityEngine;
using System.Collections;

public class EndObject : AnchorObject {		
	private AudioBomb audioBomb;
	public override void SetUpNodeObject(){
		// Settup tag and name
		gameObject.tag = "EndObject";
		gameObject.name = gameObject.tag;
		// Adjust scale (this could be moved to the "Shared" settup)
		transform.localScale = Vector3.one / 5;
		// Update position
		GridManager.GetInstance().GetGridObject().endPosition = transform.position;
		// Set gomertery response
		Vector3 temp = transform.position;
		temp.z = -1f;
		transform.position = temp;

		// Set the color red
		gameObject.GetComponent<MeshRenderer>().material.color = new Color(0.7411765f, 0.28627452f, 0.19607843f, 1); // Hardcoded red
		// Set the type
		nodeType = Consts.EndObject;

		gameObject.AddComponent<ColorSelector>().key = "end";
		EventManager.StartListening("winning", Finish);
		EventManager.StartListening("win", Close);
	}

	public static EndObject Generate(Transform toSpawn, Vector3 position){
		Transform itemGen = Utilities.CreateAsTransform(toSpawn, position);
		EndObject s = itemGen.gameObject.AddComponent(typeof(EndObject)) as EndObject;
		s.SetUpNodeObject();
		itemGen.SetParent(GridManager.GetInstance().transform);
		return s;
	}

	// Use this for initialization
	private void Start () {
		StartCoroutine(BounceCoroutine());
	}

	public void Bounce(){
		StartCoroutine(BounceCoroutine());
	}

	private void OnDestroy() {
		EventManager.StopListening("winning", Finish);
		EventManager.StopListening("win", Close);
	}

	public void Finish(){
		float timeInWinZone = GridManager.Instance.player.TimeInWinZone;

		// The "winning" sound is spawned once when time in the zone begins. It is destroyed and
		// cleared when that time returns to 0, so it can start again later.
		if(timeInWinZone > 0 && audioBomb == null) {
			audioBomb = SoundManager.SpawnSfxAudioBomb(key: "winning");
		}
		else if(timeInWinZone == 0 && audioBomb != null) {
			Destroy(audioBomb.gameObject);
			audioBomb = null;
		}

		// The random tilt range widens with time: at 0.5 seconds it is ±5 degrees.
		transform.localRotation = Quaternion.Euler(0, 0, Random.Range(-10 * timeInWinZone, 10 * GridManager.Instance.player.TimeInWinZone ));
		// The time in the zone serves as the tween's elapsed time, taking the scale from 0.2 to 1
		// over winTime.
		transform.localScale = Tweening.TweenVector(timeInWinZone, Vector3.one/5, Vector3.one, GameManager.GetInstance().winTime, Tween.QUADRATIC, Ease.IN);
	}
	public void Close(){
		SoundManager.SpawnSfxAudioBomb(key: "level_complete");
		transform.localRotation = Quaternion.identity;
		OnCollidableEnter(); // Using the parent behaviour
	}

	/// <summary>
	/// Toggling in the editor leaves the goal unchanged.
	/// </summary>
	public override NodeObject ToggleNode(){
		return this;
	}

	private IEnumerator BounceCoroutine()
    {
		float elapsedTime = 0f;
		float duration = 0.75f;

		// The current scale is taken as the rest scale. The node bounces from zero up to three
		// times that scale, then back down to it.
		Vector3 scale = transform.localScale;
		while(elapsedTime < duration) {
			transform.localScale = Tweening.TweenVector(elapsedTime, Vector3.zero, scale * 3, duration, Tween.BOUNCE, Ease.OUT);

			elapsedTime += Time.deltaTime;
			yield return null;
		}

		elapsedTime = 0;
		while(elapsedTime < duration) {
			transform.localScale = Tweening.TweenVector(elapsedTime, scale * 3, scale, duration, Tween.BOUNCE, Ease.OUT);

			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = scale;
    }
}
