using UnityEngine;

public class SwitchObject : NodeObject {

	public static Transform GetRepresentation() // Used in creating level
	{
		Transform representation = NodeObject.GetRepresentation();
		representation.localScale = Vector3.one / 5;

		return representation;
	}

	public override void SetUpNodeObject(){
		// Settup tag and name
		gameObject.tag = "SwitchObject";
		gameObject.name = gameObject.tag;
		// Adjust scale
		transform.localScale = Vector3.one / 5;
		// z of -1 places the switch in front of the background nodes at z 1.
		Vector3 temp = transform.position;
		temp.z = -1f;
		transform.position = temp;
		nodeType = Consts.SwitchObject;
		gameObject.AddComponent<ColorSelector>().key = "active";
	}

	public static SwitchObject Generate(Transform toSpawn, Vector3 position){
		Transform itemGen = Utilities.CreateAsTransform(toSpawn, position);
		SwitchObject s = itemGen.gameObject.AddComponent(typeof(SwitchObject)) as SwitchObject;
		s.SetUpNodeObject();
		itemGen.SetParent(GridManager.GetInstance().transform);
		return s;
	}
}
