/*
 * Makes a collectible grid node that spins on a loop until something collides with it, then plays
 * a sound, fades out, shrinks and reports its index to the grid manager. Generate creates and
 * configures the node, and Start begins the spin loop. The first collision calls PickUp, which
 * stops the loop and starts the fade. ToggleNode swaps the collectible for a cross node.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectibleObject : NodeObject
{
	public int size;
	public int index;

	private bool disabled;
	private bool keepAnimate = true;

	public static Transform GetRepresentation()
	{
		Transform representation = GetCollectableRepresentation();
		representation.localScale = Vector3.one / 5f;
		return representation;
	}

	public override void SetUpNodeObject()
	{
		gameObject.tag = "CollectibleObject";
		name = gameObject.tag;
		transform.localScale = Vector3.one/3f;
		Vector3 pos = transform.position;
		pos.z = 0.1f;
		transform.position = pos;

		// A collider entering this rectangle triggers PickUp.
		RectCollidable collider = gameObject.AddComponent<RectCollidable>();
		collider.SetSize(Vector3.one);
		collider.onCollidableEnter += PickUp;

		nodeType = Consts.CollectableObject;
		gameObject.AddComponent<ColorSelector>().key = "lock3";

		// The index is what PickUp later reports as collected.
		index = GridManager.GetInstance().GetGridObject().GetCollectableIndex(transform.position);
	}

	public static CollectibleObject Generate(Transform toSpawn, Vector3 position)
	{
		// The Vector2 cast drops z, so SetUpNodeObject sets z to 0.1 afterwards.
		Transform newNode = Utilities.CreateAsTransform(toSpawn, (Vector2)position);
		CollectibleObject collectible = newNode.gameObject.AddComponent<CollectibleObject>();
		collectible.SetUpNodeObject();
		newNode.SetParent(GridManager.GetInstance().transform);
		return collectible;
	}

	void Start()
	{
		// The coroutine is started by name so that PickUp can stop it with
		// StopCoroutine("Animate").
		StartCoroutine("Animate");
	}

	void Update()
	{
	}

	public void PickUp()
	{
		// The disabled flag makes later collisions do nothing.
		if (!disabled)
		{
			// The count is read before this collectible is added, so with 3 already collected the
			// pitch rises by 0.2.
			SoundManager.SpawnSfxAudioBomb("asterisk",true).AudioSource.pitch += (GridManager.Instance.CollectedCollectibles.Count-1)*0.1f;
			Disable();
			StopCoroutine("Animate");
			transform.localRotation = Quaternion.identity;
			GridManager.GetInstance().AddCollectedCollectable(index);
			// Stops Animate from starting itself again.
			keepAnimate = false;
        }


	}

	void Disable()
	{
		StartCoroutine(PickUpCoroutine());
		disabled = true;
	}

	IEnumerator PickUpCoroutine()
	{
		float elapsedTime = 0f;
		float duration = 1f;
		Material mattDamond = GetComponent<MeshRenderer>().material;
		// Only 80% of the one-second tween runs; the cutoff eases toward 1 and the scale divisor
		// eases from 3 toward 1.
		while (elapsedTime < duration*0.8f)
		{
			elapsedTime += Time.deltaTime;
			mattDamond.SetFloat("_Cutoff", Tweening.EaseOutExpoTween(elapsedTime, 0f, 1f, duration));
			transform.localScale = Vector3.one / Tweening.EaseOutExpoTween(elapsedTime, 3f, -2f, duration);
			yield return null;
		}
		transform.localScale = Vector3.one / 10f;
		gameObject.GetComponent<MeshRenderer>().material.color = ColorManager.Instance.GetColor("antracite");
		transform.localRotation = Quaternion.identity;
		mattDamond.SetFloat("_Cutoff", 0f);
	}

	public override NodeObject ToggleNode()
	{
		// Destroy takes effect at the end of the frame, so transform.position is still readable
		// below.
		Destroy(gameObject);
		GridManager.GetInstance().SetActiveNodesTableItem(GetIntPosition(), Consts.Background);
		return NodeObject.Generate(GridManager.GetInstance().cross, transform.position);
	}


	IEnumerator Animate()
	{
		float elapsedTime = 0f;
		Quaternion startRotation = transform.localRotation;
		Quaternion endRotation = Quaternion.Euler(0f, 0f, 180f);
		while (elapsedTime<1f)
		{
			elapsedTime += Time.deltaTime;
			transform.localRotation = Tweening.TweenQuaternion(elapsedTime, startRotation, endRotation, 1f, Tween.ELASTIC, Ease.IN);
			yield return null;
		}

		elapsedTime = 0f;
		startRotation = transform.localRotation;
		endRotation = Quaternion.Euler(0f, 0f, 360f);
		while (elapsedTime < 1f)
		{
			elapsedTime += Time.deltaTime;
			transform.localRotation = Tweening.TweenQuaternion(elapsedTime, startRotation, endRotation, 1f, Tween.ELASTIC, Ease.OUT);
			yield return null;
		}

		// Waits two seconds, resets the rotation, then restarts the whole spin while keepAnimate
		// is true.
		elapsedTime = 2f;
		while(elapsedTime > 0f)
		{
			elapsedTime -= Time.deltaTime;
			yield return null;
		}
		transform.localRotation = Quaternion.identity;
		if (keepAnimate)
		{
			StartCoroutine("Animate");
		}
	}


}
