/*
 * Lethal grid nodes whose canKill flag says whether touching them kills. Setup adds a large
 * collider and shows the renderer only while editing a level. Under a grid entity, the collider
 * shrinks and killing is turned off. Under a lock, a toggle action also re-arms the node through
 * SwitchSize unless immortality is selected. The immortality event turns the node into a blocker
 * that cannot kill.
 */
using UnityEngine;

public class KillerObject : NodeObject {
	bool canKill = true;
	public void SetVisible(bool visible) {
		Vector3 pos = this.transform.position;
		// After truncation, only cells with x from 1 to 9 and y from 1 to 16 can show; border
		// cells stay hidden.
		if((int)pos.x > 0 && (int)pos.x < 10 && (int)pos.y > 0 && (int)pos.y < 17)
			GetComponent<MeshRenderer>().enabled = visible;
		else
			GetComponent<MeshRenderer>().enabled = false;
	}

	public override void SetUpNodeObject(){
		// Settup tag and name
		gameObject.tag = "KillerObject";
		gameObject.name = gameObject.tag;
		// Const mechanics setup
		var cl = gameObject.AddComponent(typeof(RectCollidable)) as RectCollidable;
		// Very big
		cl.size = Vector3.one * 1.5f;
		// Set gomertery response
		GetComponent<MeshRenderer>().material.color = new Color(0, 0, 0, 0.1f);
		SetVisible(GameManager.GetInstance().GetCurrentStateID() == StateID.EditLevelStateID && EditLevelStateManager.instance.Editing);

		active = false;
		if(GridManager.GetInstance().IsUnderGridEntity(this)) {
			cl.size = Vector3.one * 0.95f;
			GridEntity ge = GridManager.GetInstance().GetOverlayingGridEntity(this);
			if(ge.GetType() == typeof(LockGridEntity)) {
				ge.toggleActions += delegate() {
					if(!AbilityManager.SelectedAbility.Contains(Ability.IMMORTALITY))
						SwitchSize();
				};
			}
			canKill = false;
		}
		Vector3 temp = transform.position;
		temp.z = 1f;
		transform.position = temp;

		EventManager.StartListening("activateImmortalityAbility", MakeCollidable);
		if(AbilityManager.SelectedAbility.Contains(Ability.IMMORTALITY)) {
			MakeCollidable();
		}
		nodeType = Consts.KillerObject;
	}

	private void OnDestroy() {
		EventManager.StopListening("activateImmortalityAbility", MakeCollidable);
	}

	/// <summary>
	/// With immortality the node blocks instead of killing, using a slightly larger collider.
	/// </summary>
	void MakeCollidable() {
		var cl = gameObject.GetComponent<RectCollidable>();
		cl.size = Vector3.one * 1.6f;
		cl.blocker = true;
		canKill = false;
	}

	public static KillerObject Generate(Transform toSpawn, Vector3 position){
		Transform itemGen = Utilities.CreateAsTransform(toSpawn, position);
		KillerObject k = itemGen.gameObject.AddComponent(typeof(KillerObject)) as KillerObject;
		k.SetUpNodeObject();
		itemGen.SetParent(GridManager.GetInstance().transform);
		return k;
	}

	public bool CanKill() {
		return canKill;
	}

	public override NodeObject ToggleNode(){
		Vector3 pos = this.transform.position;
		// Only interior cells turn back into background nodes; any other cell returns itself
		// unchanged.
		if(pos.x > 0 && pos.x < 10 && pos.y > 0 && pos.y < 17) {
			Destroy(this.gameObject);
			GridManager.GetInstance().SetActiveNodesTableItem(GetIntPosition(), Consts.Background);
			return NodeObject.Generate(GridManager.GetInstance().cross, this.transform.position);
		}
		return this;
	}

	public void SwitchSize(){
		// This adds another RectCollidable of size 1.75 rather than resizing the existing one.
		var cl = gameObject.AddComponent(typeof(RectCollidable)) as RectCollidable;
		cl.size = Vector3.one * 1.75f;
		canKill = true;
	}
}
