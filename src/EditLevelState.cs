/*
 * Runs the level editor and its test play as one FSM state. Act ignores input until SetMode clears
 * outsideEditor, then each frame calls EditAct while editing or PlayAct while testing. EditAct
 * turns finger input into edits: a rectangle for the drag tool, a long-press pickup of a node or
 * grid entity, a drop of an item dragged in from the GUI, or a tap that toggles a cell. Most
 * committed changes end in LevelEdited, which compares the grid encoding with the one stored on
 * the last win. SetMode and DoBeforeLeaving start Zoom, which swaps the camera between two
 * framings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class EditLevelState : FSMState
{
    private EditLevelStateManager elm;

    /// <summary>
    /// True in edit mode and false during test play; Act uses it to choose between EditAct and
    /// PlayAct.
    /// </summary>
    internal bool editing = true;
    /// <summary>
    /// Set to true again in DoBeforeLeaving and cleared only by SetMode, so Act does nothing after
    /// entering the state until a mode has been chosen.
    /// </summary>
    private bool outsideEditor = true;
    /// <summary>
    /// Captured from the main camera's parent in DoBeforeEntering; both ends of the Zoom tween are
    /// built from it.
    /// </summary>
    private Vector3 cameraRigOriginalPosition;
    /// <summary>
    /// Flipped at the start of every Zoom, so it records which framing the last Zoom was heading
    /// to.
    /// </summary>
    private bool zoomIn = false;
    
    /// <summary>
    /// While true, PlayAct stops moving the player.
    /// </summary>
    internal bool win = false;
    /// <summary>
    /// Set by a long press on a node or grid entity and cleared on release; it blocks new pickups
    /// and rectangle selection while set.
    /// </summary>
    private bool draggingExistingItem = false;
    /// <summary>
    /// The transform that follows the finger: a picked-up node or entity, or a representation built
    /// by OnDragFromGUI.
    /// </summary>
    internal Transform itemToDrag;
    /// <summary>
    /// Node type applied to the target cell when a GUI drag is dropped.
    /// </summary>
    internal int toolFromGUI;
    internal bool draggingFromGUI = false;
    /// <summary>
    /// Set while a rectangle selection is being drawn, so the release runs the drag tool.
    /// </summary>
    private bool creatingDragEntity = false;

    /// <summary>
    /// Tells the release code whether itemToDrag is a grid entity that moves, or a node whose type
    /// is swapped.
    /// </summary>
    private bool draggingGridEntity = false;

    /// <summary>
    /// Shared shadow from elm.shadows that marks the rounded cell under the finger while a node is
    /// dragged.
    /// </summary>
    private Transform shadowTheHedgog;
    /// <summary>
    /// Entity position minus the rounded finger cell at pickup, so the entity keeps its offset
    /// within the cell. Example: entity at (3.5, 4.5) picked at cell (3, 4) gives (0.5, 0.5).
    /// </summary>
    private Vector3 dragOffset;

    public EditLevelState(EditLevelStateManager elm)
    {
        this.elm = elm;
        stateID = StateID.EditLevelStateID;
    }

    public override void DoBeforeEntering()
    {
        cameraRigOriginalPosition = Camera.main.transform.parent.position;
        elm.counterCanvasGroup.alpha = 0;
        elm.livesDeathText.enabled = false;
        Object.FindObjectOfType<CountDown>().UnPauseCountDown();
    }

    /// <summary>
    /// Returns the camera to the default framing if needed, shows the counter again, pauses the
    /// countdown, and marks outsideEditor so Act stays idle until SetMode runs.
    /// </summary>
    public override void DoBeforeLeaving()
    {
        // If leaving while zoomed in, Zoom runs once more. It flips zoomIn and tweens back to the
        // default size at the original rig position.
        if (zoomIn)
            elm.StartCoroutine(Zoom());
        outsideEditor = true;
        elm.counterCanvasGroup.alpha = 1;
        elm.livesDeathText.enabled = false;
        Object.FindObjectOfType<CountDown>().PauseCountDown();
    }

    public override void Reason()
    {
    }

    public override void Act()
    {
        if (outsideEditor)
            return;

        if (editing)
        {
            EditAct();
        }
        else
        {
            PlayAct();
        }
    }


    public void PlayAct()
    {
        // A tap outside the UI shows the pause panel; otherwise a hold outside the UI raises
        // "calibrate". A tap takes priority because of the else.
        if (InputManager.Tap() && !Utilities.IsPointerOverUIObject())
        {
            elm.pausePanel.ShowPanel();
        }
        else if (InputManager.Holding() && !Utilities.IsPointerOverUIObject())
        {
            EventManager.TriggerEvent("calibrate");
        }

        if (!win)
            GridManager.GetInstance().MovePlayer();
    }

    public void EditAct()
    {
        // Both finger positions are rounded to the nearest grid cell. Example: a finger at (3.6,
        // 7.2) gives (4, 7).
        Vector2 startPos = Vector2Int.RoundToInt(InputManager.StartWorldFingerPosition);
        Vector2 endPos = Vector2Int.RoundToInt(InputManager.CurrentWorldFingerPosition);

        // On entering edit mode with the countdown still running, it is stopped and both panels
        // are hidden; otherwise a still-visible play panel is moved out.
        if (elm.countDown.Counting)
        {
            elm.countDown.StopCountDown();
            elm.pausePanel.HidePanel();
            elm.playPanel.HidePanel();
        }
        else if (elm.playPanel.Visible)
        {
            elm.playPanel.MoveHide();
            elm.pausePanel.HidePanel();
        }

        if (InputManager.IsFingerDown && InputManager.FingerDownTime > 0)
        {
            // Rectangle selection needs drag tab 1, a moving finger, nothing being dragged and no
            // UI under the pointer. The box is centred between the two cells, and its span gets
            // one added so that a single cell is 1×1. Example: start (2, 3), end (5, 3) gives
            // position (3.5, 3) and scale (4, 1, 1).
            if (InputManager.FingerMoved() && !draggingFromGUI && !draggingExistingItem && InputManager.IsFingerMoving && !Utilities.IsPointerOverUIObject() && elm.toolTab == 1)
            {
                elm.dragSelectionTransform.position = (startPos + endPos) / 2f;
                elm.dragSelectionTransform.localScale = new Vector3(Mathf.Abs(startPos.x - endPos.x), Mathf.Abs(startPos.y - endPos.y), 0) + Vector3.one;
                creatingDragEntity = true;
            }
            // Long press: held past 0.5 s without moving. Setting draggingExistingItem makes later
            // frames take the else branch, so the pickup happens once. A node with a type above
            // Background takes precedence over entities in the same cell.
            if (InputManager.FingerDownTime > 0.5f && !InputManager.FingerMoved() && !draggingExistingItem && !Utilities.IsPointerOverUIObject())
            {
                NodeObject nodeObject = GridManager.Instance.GetNodeObject(endPos);
                List<GridEntity> gridEntities = GridManager.Instance.GetGridEntitiesAtPosition(endPos);
                if (nodeObject != null && nodeObject.nodeType > Consts.Background)
                {
                    draggingExistingItem = true;
                    draggingGridEntity = false;
                    itemToDrag = nodeObject.transform;
                    // Undone on release by subtracting the same quarter.
                    itemToDrag.localScale += Vector3.one / 4; //make it bigger
                    int nodeType = nodeObject.nodeType;
                    // Key types strictly between KeyObject and KeyObject + NumberOfKeyTypes map to
                    // KeyObject, and other types above BounceObject map to BounceObject, so each
                    // group shares one shadow.
                    if (nodeType > Consts.KeyObject && nodeType < Consts.KeyObject + Consts.NumberOfKeyTypes)
                    {
                        nodeType = Consts.KeyObject;
                    }
                    else if (nodeType > Consts.BounceObject)
                    {
                        nodeType = Consts.BounceObject;
                    }
                    // Shadows are built on first use for each group, given the selection box's
                    // material, and reused afterwards.
                    if (!elm.shadows.ContainsKey(nodeType))
                    {
                        switch (nodeType)
                        {
                            case Consts.BounceObject:
                                elm.shadows.Add(nodeType, BounceObject.GetRepresentation());
                                elm.shadows[nodeType].GetComponent<MeshRenderer>().material = elm.dragSelectionTransform.GetComponent<MeshRenderer>().material;
                                break;
                            case Consts.KeyObject:
                                elm.shadows.Add(nodeType, KeyObject.GetRepresentation());
                                elm.shadows[nodeType].GetComponent<MeshRenderer>().material = elm.dragSelectionTransform.GetComponent<MeshRenderer>().material;
                                break;
                            case 2:
                                elm.shadows.Add(nodeType, SwitchObject.GetRepresentation());
                                elm.shadows[nodeType].GetComponent<MeshRenderer>().material = elm.dragSelectionTransform.GetComponent<MeshRenderer>().material;
                                break;
                            case Consts.CollectableObject:
                                elm.shadows.Add(nodeType, CollectibleObject.GetRepresentation());
                                elm.shadows[nodeType].GetComponent<MeshRenderer>().material = elm.dragSelectionTransform.GetComponent<MeshRenderer>().material;
                                break;
                            default:
                                elm.shadows.Add(nodeType, NodeObject.GetRepresentation());
                                elm.shadows[nodeType].GetComponent<MeshRenderer>().material = elm.dragSelectionTransform.GetComponent<MeshRenderer>().material;
                                break;
                        }
                    }
                    shadowTheHedgog = elm.shadows[nodeType];
                    shadowTheHedgog.localScale = itemToDrag.localScale;
                    shadowTheHedgog.position = itemToDrag.position;
                }
                else if (gridEntities.Count > 0)
                {
                    draggingExistingItem = true;
                    draggingGridEntity = true;
                    // When entities overlap, the last one in the list is the one picked.
                    itemToDrag = gridEntities[gridEntities.Count - 1].transform;
                    dragOffset = (Vector2)itemToDrag.position - endPos;
                    // Vector3.back places the box one unit toward the camera along z.
                    elm.dragSelectionTransform.position = (Vector3)endPos + dragOffset + Vector3.back;
                    elm.dragSelectionTransform.localScale = itemToDrag.localScale;
                }
            }
            else //let it flow
            {
                // The held item is drawn at z -2 with a small up-left nudge, while the shadow or
                // selection box stays on the rounded cell to show where the drop will land.
                if (draggingExistingItem)
                {
                    if (draggingGridEntity)
                    {

                        itemToDrag.position = new Vector3(endPos.x, endPos.y, -2) + dragOffset + Vector3.up / 4 + Vector3.left / 4;
                        elm.dragSelectionTransform.position = (Vector3)endPos + dragOffset + Vector3.back;

                    }
                    else
                    {
                        itemToDrag.position = new Vector3(endPos.x, endPos.y, -2) + Vector3.up / 10 + Vector3.left / 10;
                        shadowTheHedgog.position = (Vector3)endPos + Vector3.back;

                    }
                }
                if (draggingFromGUI)
                {
                    itemToDrag.position = (Vector3)endPos + Vector3.back;
                }
            }
        }
        else if (InputManager.InputJustEnded)
        {
            if (creatingDragEntity)
            {
                // The end cell is clamped to x 0..10 and y 0..17 before the drag tool acts on the
                // rectangle; the start cell is passed unclamped.
                endPos = new Vector3(Mathf.Clamp(endPos.x, 0, 10), Mathf.Clamp(endPos.y, 0, 17));
                Debug.Log(startPos + " " + endPos);
                elm.selectedEditorDragTool.ExecuteAction(startPos, endPos);
                LevelEdited();
                // Scale zero hides the selection box until the next rectangle.
                elm.dragSelectionTransform.localScale = Vector3.zero;
                creatingDragEntity = false;
                LevelEdited();
            }
            else if (draggingExistingItem)
            {
                if (draggingGridEntity)
                {
                    // A drop outside x 1..9 or y 1..16 deletes the entity; otherwise it moves to
                    // the drop cell plus the offset recorded at pickup.
                    if (endPos.x < 1 || endPos.x > 9 || endPos.y < 1 || endPos.y > 16)
                    {
                        itemToDrag.GetComponent<GridEntity>().RemoveGridEntity();
                    }
                    else
                    {
                        itemToDrag.GetComponent<GridEntity>().MoveGridEntity(endPos + (Vector2)dragOffset);
                    }
                    elm.dragSelectionTransform.localScale = Vector3.zero;
                }
                else
                {
                    itemToDrag.localScale -= Vector3.one / 4; //make it regular again

                    NodeObject oldNodeObject = itemToDrag.GetComponent<NodeObject>();
                    // The node object goes back to its own cell; a drop changes the types of the
                    // cells rather than moving objects.
                    itemToDrag.position = startPos;
                    // A drop outside the playable area clears the node to Background, except Start
                    // and End nodes, which are kept.
                    if (endPos.x < 1 || endPos.x > 9 || endPos.y < 1 || endPos.y > 16)
                    {
                        if (oldNodeObject.nodeType != Consts.StartObject && oldNodeObject.nodeType != Consts.EndObject)
                        {
                            oldNodeObject.OnNodeSelected(Consts.Background);
                        }
                        if (oldNodeObject.nodeType == Consts.CollectableObject)
                        {
                            elm.collectableCounterText.text = (3 - GridManager.Instance.CollectableInGrid) + "";
                        }
                    }
                    else
                    {
                        // Swaps the two cells' types. Example: a bounce node dropped on an empty
                        // cell leaves Background where it started. The grid is reset when Start or
                        // End took part in the swap.
                        NodeObject newNodeObject = GridManager.Instance.GetNodeObject(endPos);
                        int tempType = oldNodeObject.nodeType;
                        oldNodeObject.OnNodeSelected(newNodeObject.nodeType);
                        newNodeObject.OnNodeSelected(tempType);
                        if (newNodeObject.nodeType == Consts.StartObject || newNodeObject.nodeType == Consts.EndObject || oldNodeObject.nodeType == Consts.StartObject || oldNodeObject.nodeType == Consts.EndObject)
                        {
                            GridManager.GetInstance().ResetGrid();
                        }
                    }
                    shadowTheHedgog.localScale = Vector3.zero;
                }
                itemToDrag = null;
                draggingExistingItem = false;
                draggingGridEntity = false;

                LevelEdited();
            }
            else if (draggingFromGUI)
            {
                // For whole-number cells these bounds accept x 1..9 and y 1..16, the same area as
                // the pickup drops.
                if (endPos.x > 0 && endPos.x < 10 && endPos.y > 0 && endPos.y < 17 && !Utilities.IsPointerOverUIObject())
                {
                    NodeObject nodeObject = GridManager.Instance.GetNodeObject(endPos);
                    // Start and End cells are never overwritten, and a collectable is not placed
                    // again on a collectable.
                    if (nodeObject.nodeType != Consts.StartObject && nodeObject.nodeType != Consts.EndObject)
                    {
                        if (!(toolFromGUI == Consts.CollectableObject && nodeObject.nodeType == Consts.CollectableObject))
                            nodeObject.OnNodeSelected(toolFromGUI);
                    }
                    if (toolFromGUI == Consts.CollectableObject && nodeObject.nodeType != Consts.CollectableObject)
                    {
                        elm.collectableCounterText.text = (3 - GridManager.Instance.CollectableInGrid) + "";
                    }
                    LevelEdited();
                }
                // The dragged representation is destroyed whether or not it was placed.
                Object.Destroy(itemToDrag.gameObject);
                draggingFromGUI = false;
            }
            else if (InputManager.Tap() && !Utilities.IsPointerOverUIObject())
            {
                NodeObject nodeObject = GridManager.Instance.GetNodeObject(endPos);
                List<GridEntity> gridEntities = GridManager.Instance.GetGridEntitiesAtPosition(endPos);
                if (gridEntities.Count > 0)
                {
                    gridEntities[gridEntities.Count - 1].ToggleEntity();
                    LevelEdited();
                }
                else if (nodeObject != null)
                {
                    GridManager.GetInstance().SetNode(nodeObject.ToggleNode());
                    LevelEdited();
                }
            }
        }
    }

    /// <summary>
    /// Clears outsideEditor so Act starts handling input. Both modes reset the grid, recheck the
    /// buttons and recalibrate the accelerometer. Each call starts Zoom, which flips zoomIn, so
    /// switching modes alternates the zoom direction.
    /// </summary>
    public void SetMode(bool _editing)
    {
        outsideEditor = false;
        if (_editing)
        {
            editing = _editing; //its important that this goes first
            elm.panel.ShowPanel();
            elm.playPanel.HidePanel();
            elm.pausePanel.HidePanel();
            elm.StartCoroutine(Zoom());
            GridManager.Instance.ResetGrid();
            CheckLevelPassed();
            Utilities.instance.CalibrateAccelerometer();
            EventManager.TriggerEvent("unPauseTheme");
            EventManager.TriggerEvent("shrinkBubble");
        }
        else
        {
            editing = _editing; //its important that this goes first
            elm.panel.HidePanel();
            elm.StartCoroutine(Zoom());
            GridManager.Instance.ResetGrid();
            CheckLevelPassed();
            Utilities.instance.CalibrateAccelerometer();
            EventManager.TriggerEvent("pauseTheme");
        }

    }

    public void AppOutOfFocus()
    {
    }

    /// <summary>
    /// Tweens size and rig position over one second with quadratic ease in and out. The final
    /// assignments after the loop snap to the exact endpoint, because the last tween step stops
    /// short of it. Example: the first call takes the size from the default to 12 and moves the rig
    /// 2.5 units down.
    /// </summary>
    internal System.Collections.IEnumerator Zoom()
    {
        float elapsedTime = 0;
        // zoomIn is flipped before the endpoints are chosen. When true, the tween ends at size 12
        // shifted 2.5 down; when false, it ends at the default size at the original position.
        zoomIn = !zoomIn;
        float zoomOrthographicSizeA = zoomIn ? elm.defaultCameraOrthographicSize : 12f;
        float zoomOrthographicSizeB = zoomIn ? 12f : elm.defaultCameraOrthographicSize;
        Vector3 positionA = zoomIn ? cameraRigOriginalPosition : (cameraRigOriginalPosition - Vector3.up * 2.5f);
        Vector3 positionB = zoomIn ? (cameraRigOriginalPosition - Vector3.up * 2.5f) : cameraRigOriginalPosition;
        Camera camera = Camera.main;

        while (elapsedTime < 1)
        {
            camera.orthographicSize = Tweening.TweenFloat(elapsedTime, zoomOrthographicSizeA, zoomOrthographicSizeB, 1f, Tween.QUADRATIC, Ease.INOUT);
            camera.transform.parent.position = Tweening.TweenVector(elapsedTime, positionA, positionB, 1f, Tween.QUADRATIC, Ease.INOUT);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        camera.orthographicSize = zoomOrthographicSizeB;
        camera.transform.parent.position = positionB;
    }

    private void SetKillerObjectsVisible()
    {
        // Makes every killer object in the grid visible.
        foreach (KillerObject killerObject in GridManager.Instance.killerObjects)
        {
            killerObject.SetVisible(true);
        }
    }

    internal void LevelEdited()
    {
        // True only when the current grid encodes the same as the grid that was last won, so any
        // change to the encoding locks sharing until it is reverted or won again.
        elm.levelPassedOnce = (elm.passedLevelEncoding == GridManager.GetInstance().GetGridEncoding());
        CheckLevelPassed();
    }

    private void CheckLevelPassed()
    {
        if (elm.levelPassedOnce)
        {
            elm.shareButton.interactable = true;
        }
        else
        {
            elm.shareButton.interactable = false;
        }
        // The collectable button stays usable while the grid holds fewer than 3 collectables; at 3
        // or more it is greyed out.
        if (GridManager.Instance.CollectableInGrid < 3)
        {
            elm.collectableButton.GetComponent<Image>().color = ColorManager.Instance.GetColor("lock3");
            elm.collectableButton.interactable = true;
        }
        else
        {
            elm.collectableButton.GetComponent<Image>().color = ColorManager.Instance.GetColor("inactive");
            elm.collectableButton.interactable = false;
        }
    }

}
