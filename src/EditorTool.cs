using UnityEngine;

/// <summary>
/// Single-click editor tool; selecting it places a random node of its tool type.
/// </summary>
public class EditorTool : MonoBehaviour {

    public ToolType toolType = ToolType.BOUNCENODE;

    public void SetSelected() {
        GridManager.GetInstance().SetRandomNode(toolType == ToolType.BOUNCENODE ? Consts.BounceObject : toolType == ToolType.KEYNODE ? Consts.KeyObject : (int)toolType);
    }

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
		
	}

    public void ExecuteAction(Vector2 startPos) {

    }
}
