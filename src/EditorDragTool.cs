/*
 * A UI button for a drag-based level-editor tool. Selecting it registers it with the edit-level
 * manager and tints it black. A finished drag calls ExecuteAction with both corner points.
 */
using UnityEngine;

public class EditorDragTool : MonoBehaviour {

    public DragToolType dragToolType;

    public void SetSelected() {
        EditLevelStateManager.instance.SetSelectedEditorDragTool(this);
        GetComponent<UnityEngine.UI.Image>().color = ColorManager.Instance.GetColor("black");
    }

    private void Start() {
        // The remove tool selects itself on Start, so it is the tool selected by default.
        if (dragToolType == DragToolType.REMOVETOOL) SetSelected();
    }

    public void ExecuteAction(Vector2 startPos, Vector2 endPos) {
        if (dragToolType == DragToolType.REMOVETOOL) {
            // Uses the inclusive rectangle between the two points in either drag direction. Start
            // (5,2) and end (3,4) give dx 3, dy 3 and origin (3,2), so nine nodes are toggled.
            int dx = Mathf.Abs((int)(endPos.x - startPos.x)) + 1;
            int dy = Mathf.Abs((int)(endPos.y - startPos.y)) + 1;
            Vector2 pos = new Vector2(endPos.x < startPos.x ? endPos.x : startPos.x, endPos.y < startPos.y ? endPos.y : startPos.y);
            for (int x = 0; x < dx; x++) {
                for (int y = 0; y < dy; y++) {
                    GridManager.GetInstance().ToggleNode(pos + new Vector2(x, y));
                }
            }
        } else {
            // Every other tool type passes its enum value on as the integer type of the new
            // entity.
            GridManager.GetInstance().AddGridEntity(startPos, endPos, (int) dragToolType);
        }
    }
}
