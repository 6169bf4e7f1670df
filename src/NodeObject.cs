/*
 * The base grid cell and the factory for all node kinds. Each Generate spawns a transform, adds
 * its component, runs SetUpNodeObject and parents the result to the grid. GenerateNode maps a node
 * type to the matching factory; key and bounce types are ranges starting at their base constants.
 * OnNodeSelected and ToggleNode replace this node: they destroy it, update the grid's active nodes
 * table, then generate the replacement. dijkstraDist and dijkstraPrev hold path-search state,
 * which the gizmo draws as lines.
 */
using UnityEngine;
using System.Collections.Generic;

public class NodeObject : MonoBehaviour {
	public int nodeType;
	public bool active = false;

	public float dijkstraDist;
	public NodeObject dijkstraPrev;

	public AudioClip soundSample;

	public static Transform GetRepresentation() // Used in creating level
	{
		return Utilities.CreateAsTransform(GridManager.GetInstance().cross, Vector2.zero);
	}

	public static Transform GetKeyRepresentation() {
		return Utilities.CreateAsTransform(GridManager.GetInstance().key, Vector2.zero);
	}

	public static Transform GetCollectableRepresentation() {
		return Utilities.CreateAsTransform(GridManager.GetInstance().collectable, Vector2.zero);
	}

	public virtual void SetUpNodeObject(){
		// Settup tag and name
		gameObject.tag = "NodeObject";
		gameObject.name = gameObject.tag;
		// Adjust scale 
		transform.localScale = Vector3.one / 10;
		// Set gomertery response
		Vector3 temp = transform.position;
		temp.z = 1f;
		transform.position = temp;
		// Const mechanics setup
		nodeType = Consts.Background; // NodeType is a constant (equal to 1), this is what is set initially
		gameObject.AddComponent<ColorSelector>().key = "black";
	}

	// Helper methodes for the neighbour search
	public Vector3 GetIntPosition()
	{
		// Each coordinate is truncated toward zero, so (2.7, -0.5, 1) becomes (2, 0, 1).
		return new Vector3((int)transform.position.x, (int)transform.position.y, (int)transform.position.z);
	}

	// Gets the eight surrounding neighbours of the object, removes killer objects
	public List<NodeObject> GetNeighbours(){
		List<NodeObject> neighbours = new List<NodeObject>();
		// all neighbours
		neighbours.Add(GridManager.Instance.GetNodeObject((Vector2)GetIntPosition()+Vector2.up));
		neighbours.Add(GridManager.Instance.GetNodeObject((Vector2)GetIntPosition()+Vector2.down));
		neighbours.Add(GridManager.Instance.GetNodeObject((Vector2)GetIntPosition()+Vector2.left));
		neighbours.Add(GridManager.Instance.GetNodeObject((Vector2)GetIntPosition()+Vector2.right));
		neighbours.Add(GridManager.Instance.GetNodeObject((Vector2)GetIntPosition()+Vector2.left+Vector2.up));
		neighbours.Add(GridManager.Instance.GetNodeObject((Vector2)GetIntPosition()+Vector2.right+Vector2.up));
		neighbours.Add(GridManager.Instance.GetNodeObject((Vector2)GetIntPosition()+Vector2.left+Vector2.down));
		neighbours.Add(GridManager.Instance.GetNodeObject((Vector2)GetIntPosition()+Vector2.right+Vector2.down));
		// Remove killerobjects
		for(int i = neighbours.Count-1; i >= 0; i--){
			if(neighbours[i].nodeType == Consts.KillerObject){
				neighbours.RemoveAt(i);
			}
		}
		return neighbours;
	}

	public static NodeObject Generate(Transform toSpawn, Vector3 position){
		Transform itemGen = Utilities.CreateAsTransform(toSpawn, position);
		NodeObject s = itemGen.gameObject.AddComponent(typeof(NodeObject)) as NodeObject;
		s.SetUpNodeObject();
		itemGen.SetParent(GridManager.GetInstance().transform);
		return s;
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.blue;
		if(dijkstraPrev != null)
			Gizmos.DrawLine (transform.position, dijkstraPrev.GetIntPosition());
	}

	public void PlaySound() {
		// A node with child objects plays no sound.
		if(this.transform.childCount == 0)
			SoundManager.PlayAudioClip(this);
	}

	public static NodeObject GenerateNode(int newNodeType, Vector3 position){
		switch(newNodeType){
			case Consts.KillerObject:
				return KillerObject.Generate(GridManager.GetInstance().cross, position);
			case Consts.Background:
				return NodeObject.Generate(GridManager.GetInstance().cross, position);
			case Consts.StartObject:
				return StartObject.Generate(GridManager.GetInstance().cross, position);
			case Consts.EndObject:
				return EndObject.Generate(GridManager.GetInstance().cross, position);
			case Consts.SwitchObject:
				return SwitchObject.Generate(GridManager.GetInstance().cross, position);
			case Consts.CollectableObject:
				return CollectibleObject.Generate(GridManager.GetInstance().collectable, position);
			default:
				// Key and bounce types are bases plus an offset. For example, Consts.KeyObject + 2
				// creates a key, then SetKeyType(2). Types outside every case and range give null.
				if(newNodeType >= Consts.KeyObject && newNodeType < Consts.KeyObject + Consts.NumberOfKeyTypes) {
					var k = 	KeyObject.Generate(GridManager.GetInstance().key, position);
					k.SetKeyType(newNodeType - Consts.KeyObject);
					return(k);
				}
				else if (newNodeType >= Consts.BounceObject && newNodeType < Consts.NumberOfBounceTypes + Consts.BounceObject) {
					var b = 	BounceObject.Generate(GridManager.GetInstance().cross, position);
					b.SetSize(newNodeType - Consts.BounceObject);
					return(b);
				}
				return null;
		}
	}

	// On node created, called from grid manager
	public virtual void OnNodeSelected(int newNodeType) {
		// Up to three collectables can exist; a request for a fourth leaves this node in place.
		if(newNodeType == Consts.CollectableObject && GridManager.GetInstance().CollectableInGrid == 3)
			return; // Block creating too many collectables
		// Unity destroys the object at the end of the frame, so transform.position is still valid
		// for the calls below.
		Destroy(this.gameObject);
		GridManager.GetInstance().SetActiveNodesTableItem(GetIntPosition(), newNodeType);
		NodeObject n = GenerateNode(newNodeType, transform.position);
		if(n != null)
			GridManager.GetInstance().SetNode(n);
	}

	/// <summary>
	/// By default, toggling turns a plain node into a killer; subclasses override this.
	/// </summary>
	public virtual NodeObject ToggleNode(){
		Destroy(this.gameObject);
		GridManager.GetInstance().SetActiveNodesTableItem(GetIntPosition(), Consts.KillerObject);
		return KillerObject.Generate(GridManager.GetInstance().cross, transform.position);
	}
}
