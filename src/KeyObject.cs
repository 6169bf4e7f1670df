/*
 * Key nodes that open matching locks. keyType picks both the color key "lock"+keyType and
 * nodeType, which is Consts.KeyObject + keyType. On collision, Unlock opens every object tagged
 * "LockGridEntity" whose keyType matches. It then greys the key out and sets disabled, so later
 * hits return at once. SetKeyType and ToggleNode both go through ChangeKeyColor, which keeps color
 * and nodeType in step.
 */
using UnityEngine;

public class KeyObject : NodeObject {
	public bool 	disabled = false;
	public int 		keyType;

	public static Transform GetRepresentation() // Used in creating level
	{
		Transform representation = NodeObject.GetKeyRepresentation();
		representation.localScale = Vector3.one / 12.5f;
		representation.GetComponent<MeshRenderer>().material.color = ColorManager.Instance.GetColor("lock0");

		return representation;
	}

	public override void SetUpNodeObject(){
		// Settup tag and name
		gameObject.tag = "KeyObject";
		gameObject.name = gameObject.tag;
		// Adjust scale
		transform.localScale = Vector3.one / 5.5f;
		// Update position
		Vector3 temp = transform.position;
		temp.z = -0f;
		transform.position = temp;
		// Set gomertery response
		Collidable collidable = gameObject.AddComponent(typeof(RectCollidable)) as Collidable;
		((RectCollidable)collidable).SetSize(Vector3.one / 2); 
		collidable.onCollidableEnter += Unlock;
		nodeType = keyType + Consts.KeyObject;

		gameObject.AddComponent<ColorSelector>().key = "lock"+keyType;
		ChangeKeyColor();
	}

	public static KeyObject Generate(Transform toSpawn, Vector3 position){
		Transform itemGen = Utilities.CreateAsTransform(toSpawn, position);
		itemGen.position += Vector3.forward*2;
		KeyObject k = itemGen.gameObject.AddComponent(typeof(KeyObject)) as KeyObject;
		k.SetUpNodeObject();
		itemGen.SetParent(GridManager.GetInstance().transform);
		return k;
	}

	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	}

	public void SetKeyType(int keyType){
		this.keyType = keyType;
		ChangeKeyColor();
	}

	public override NodeObject ToggleNode(){
		// The key type wraps, so the last type returns to 0.
		keyType = (keyType+1)%(Consts.NumberOfKeyTypes); // Switches color
		GridManager.GetInstance().GetGridObject().SetActiveNodesTableItem(GetIntPosition(), Consts.KeyObject+keyType);
		ChangeKeyColor();
		return this;
	}

	public void Unlock() {
		if(disabled)
			return;
		AchievementManager.IncrementStatistic("doorsOpened");
		var locks = GameObject.FindGameObjectsWithTag("LockGridEntity");
		foreach(var l in locks){
			var lockEntity = l.GetComponent<GridEntity>() as LockGridEntity;
			// Only locks with the same keyType open; all other locks stay as they are.
			if(lockEntity.keyType == keyType)
				lockEntity.Unlock();
		}
		Disable();
		// After use the key shrinks to a tenth of unit scale, and its collider size is set to 10.
		transform.localScale = Vector3.one / 10;
		GetComponent<RectCollidable>().size = Vector3.one * 10;
		SoundManager.SpawnSfxAudioBomb(key: "key");
	}

	private void Disable(){
		gameObject.GetComponent<MeshRenderer>().material.color = new Color(25/255f, 25/255f, 25/255f, 1);
		disabled = true;
	}

	private void ChangeKeyColor(){
		// nodeType is refreshed here too, so any change of keyType made through this method keeps
		// the grid type correct.
		nodeType = keyType + Consts.KeyObject;
		gameObject.GetComponent<ColorSelector>().key = "lock"+keyType;
		GetComponent<MeshRenderer>().material.color = ColorManager.Instance.GetColor("lock"+keyType);
	}
}
