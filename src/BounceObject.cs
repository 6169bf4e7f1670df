/*
 * A bouncer node whose size picks both its scale and its collider, and which pulses when hit.
 * SetUpNodeObject adds a RectCollidable whose enter event calls PopUp. PopUp counts the hit every
 * time but starts the pulse only while the bouncing flag is clear, so overlapping hits do not
 * stack animations. ToggleNode cycles the size and writes the new type into the grid's active
 * nodes table. ChangeSize then keeps nodeType, collider size and visual scale in step.
 */
using UnityEngine;
using System.Collections;

public class BounceObject : NodeObject {
	/// <summary>
	/// This is the offset added to Consts.BounceObject to form nodeType. ToggleNode keeps it within
	/// 0 to NumberOfBounceTypes-1.
	/// </summary>
	public int size;
	private bool bouncing = false;

	public static Transform GetRepresentation() // Used in creating level
	{
		Transform representation = NodeObject.GetRepresentation();
		representation.localScale = Vector3.one / 2;
		representation.Rotate(Vector3.forward, 45);

		return representation;
	}
	public override void SetUpNodeObject(){
		// Settup tag and name
		gameObject.tag = "BounceObject";
		gameObject.name = gameObject.tag;
		// Adjust scale
		transform.localScale = Vector3.one / 2;
		transform.Rotate(Vector3.forward, 45);
		// Set gomertery response
		Vector3 temp = transform.position;
		temp.z = -1f;
		transform.position = temp;

        // Const mechanics setup
        RectCollidable collidable = gameObject.AddComponent(typeof(RectCollidable)) as RectCollidable;
        // These setup values suit size 0 only; SetSize or ChangeSize afterwards resizes for other
        // sizes.
        collidable.SetSize(Vector3.one * 1.5f);
        collidable.onCollidableEnter += PopUp;
		nodeType = Consts.BounceObject + size;
        gameObject.AddComponent<ColorSelector>().key = "antracite";
	}

	public static BounceObject Generate(Transform toSpawn, Vector3 position){
		Transform itemGen = Utilities.CreateAsTransform(toSpawn, position);
		BounceObject bounce = itemGen.gameObject.AddComponent(typeof(BounceObject)) as BounceObject;
		bounce.SetUpNodeObject();
		itemGen.SetParent(GridManager.GetInstance().transform);
		return bounce;
	}

	// Use this for initialization
	private void Start () {
	    
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

    public void PopUp()
    {
		AchievementManager.IncrementStatistic("bouncersHit");
		GridManager.Instance.IncrementBouncerHitThisLevel();
		if (!bouncing){
			SoundManager.SpawnSfxAudioBomb("bouncer", playOnAwake: true);
	        StartCoroutine(PopUpCoroutine());
    	}
    }
    private IEnumerator PopUpCoroutine()
    {
		bouncing = true;

		float t = 0f;
		// The rest scale matches ChangeSize. For size 1, the rest is 1.0 and the peak is 1.5.
		Vector3 restScale = Vector3.one * 0.5f * (size + 1);
		Vector3 endSize = restScale + (Vector3.one / 2);
		const float d1 = 0.1f;
		const float d2 = 0.3f;
		float reversedTime = 0f;
        while (t < d1 + d2)
        {
			// For the first d1 seconds the scale grows toward the peak. For the remaining d2
			// seconds the same tween runs backwards, fed d2 minus the time since d1. For example,
			// at t=0.2 it gets 0.3-0.1=0.2.
			if (t <= d1) {
				transform.localScale = Tweening.TweenVector(t, restScale, endSize, d1, Tween.BOUNCE, Ease.INOUT);
			}
			else {
				reversedTime = t - d1;
				reversedTime = d2 - reversedTime;
				transform.localScale = Tweening.TweenVector(reversedTime, restScale, endSize, d2, Tween.BOUNCE, Ease.IN);
			}
            t += Time.deltaTime;
            yield return null;
        }
        transform.localScale = restScale;
        bouncing = false;
    }

    public void SetSize(int size)
    {
        this.size = size;
        ChangeSize();
    }

    public override NodeObject ToggleNode()
    {
		// The size wraps, so the last size returns to 0.
		size = (size + 1) % Consts.NumberOfBounceTypes;
		GridManager.GetInstance().GetGridObject().SetActiveNodesTableItem(GetIntPosition(), Consts.BounceObject + size);
        ChangeSize();
        return this;
    }
    public void ChangeSize()
    {
        nodeType = Consts.BounceObject + size;
        RectCollidable cl = GetComponent<RectCollidable>();
        // The collider grows by 0.5 per size step and the scale by 0.5. Size 0 gives collider 1
        // and scale 0.5; size 2 gives collider 2 and scale 1.5.
        float colliderSize = 1f + 0.5f * size;
        cl.SetSize(Vector3.one * colliderSize);
        transform.localScale = Vector3.one * 0.5f * (size + 1);
    }
}
