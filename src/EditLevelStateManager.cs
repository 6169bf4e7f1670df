/*
 * Scene component that holds the editor's UI references and the EditLevelState. The instance
 * getter finds the component and creates its state on first access. Play and Quit switch the
 * state's mode and broadcast "startGame" or "endGame". The "win" and "startGame" listeners act
 * only while GameManager reports the editor state. A win stores the grid encoding that
 * EditLevelState.LevelEdited compares against.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class EditLevelStateManager : StateManager
{
    private static EditLevelStateManager editLevelStateManager;

    internal float defaultCameraOrthographicSize;
    internal EditorTool selectedEditorTool;
    internal EditorDragTool selectedEditorDragTool;
    public int toolTab;

    public Panel playPanel;
    public Panel pausePanel;

    [Header("Time Slider")]
    public Slider timeSlider;
    public Text timeSliderText;

    /// <summary>
    /// Grid encoding recorded in WinCoroutine, compared with the live grid in LevelEdited.
    /// </summary>
    internal string passedLevelEncoding;
    [HideInInspector]
    public bool levelPassedOnce = false;

    public Transform dragSelectionTransform;
    public Button shareButton;
    public RectTransform selectedToolIdentifier;

    [Header("Collectable")]
    public Text collectableCounterText;
    public Button collectableButton;
    public CanvasGroup counterCanvasGroup;
    public Text livesDeathText;

    [Header("Count Down")]
    public CountDown countDown;

    /// <summary>
    /// Shadow transforms keyed by node-type group; EditLevelState fills and reuses them.
    /// </summary>
    internal Dictionary<int, Transform> shadows = new Dictionary<int, Transform>();

	/// <summary>
	/// The lookup and state creation happen only the first time this is read, so state holds an
	/// EditLevelState only after that access.
	/// </summary>
	public static EditLevelStateManager instance
	{
		get
		{
			if(!editLevelStateManager)
			{
				editLevelStateManager = FindObjectOfType(typeof (EditLevelStateManager)) as EditLevelStateManager;

				if (!editLevelStateManager)
				{
					Debug.LogError ("No active instance of the EditLevelStateManager script was found");
				}

                editLevelStateManager.state = new EditLevelState(editLevelStateManager);
			}
			return editLevelStateManager;
		}
	}

    public bool Editing
    {
        get { return ((EditLevelState)state).editing; }
    }

    void Awake () 
    {
        // The size at Awake is where Zoom ends when zooming out. The other end is a fixed 12.
        defaultCameraOrthographicSize = Camera.main.orthographicSize;

        EventManager.StartListening("win", StartWinCoroutine); 
        EventManager.StartListening("startGame", StartGame);
    }
    void Start ()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable ()
    {
    }

    void OnDestroy ()
    {
    }

    public void SetSelectedEditorDragTool(EditorDragTool _selectedEditorDragTool)
    {
        // Resets the previous tool's image to white, then moves the selection marker onto the new
        // tool.
        if (selectedEditorDragTool != null)
        {
            selectedEditorDragTool.gameObject.GetComponent<Image>().color = ColorManager.Instance.GetColor("white");
        }
        selectedEditorDragTool = _selectedEditorDragTool;
        selectedToolIdentifier.position = selectedEditorDragTool.transform.position;
    }

    public void SetToolTab(int _toolTab)
    {
        toolTab = _toolTab;
    }

    /// <summary>
    /// Applies the time to the grid object and keeps the label (suffixed "s") and slider showing
    /// the same value.
    /// </summary>
    public void SetTime(float _time)
    {
        GridManager.Instance.gridObject.SetTime(_time);
        timeSliderText.text = _time + "s";
        timeSlider.value = _time;
    }

    public void Play()
    {
        ((EditLevelState)state).SetMode(false);
        EventManager.TriggerEvent("startGame");
    }

    public void Quit()
    {
        ((EditLevelState)state).SetMode(true);
        EventManager.TriggerEvent("endGame");
    }

    public void OnDragFromGUI(int selectedTool)
    {
        // Refuses a collectable drag once the grid already holds 3 or more collectables, matching
        // the collectable button rule.
        if (selectedTool == Consts.CollectableObject && GridManager.GetInstance().CollectableInGrid > 2) { return; }
        ((EditLevelState)state).draggingFromGUI = true;
        ((EditLevelState)state).toolFromGUI = selectedTool;
        switch (selectedTool)
        {
            case Consts.BounceObject:
                ((EditLevelState)state).itemToDrag = BounceObject.GetRepresentation();
                break;
            case Consts.KeyObject:
                ((EditLevelState)state).itemToDrag = KeyObject.GetRepresentation();
                break;
            case 2:
                ((EditLevelState)state).itemToDrag = SwitchObject.GetRepresentation();
                break;
            case Consts.CollectableObject:
                ((EditLevelState)state).itemToDrag = CollectibleObject.GetRepresentation();
                break;
            default:
                ((EditLevelState)state).itemToDrag = NodeObject.GetRepresentation();
                break;
        }
        ((EditLevelState)state).itemToDrag.localScale = Vector3.one/2;
        ((EditLevelState)state).itemToDrag.position = Vector3.one * 1000;
    }

    private void StartWinCoroutine()
    {
        // "win" is broadcast to every listener, so only the editor's win is handled here.
        if (GameManager.CurrentStateID != StateID.EditLevelStateID)
            return;
        StartCoroutine(WinCoroutine());
    }

    private void StartGame()
    {
        if (GameManager.CurrentStateID != StateID.EditLevelStateID)
            return;
        playPanel.ShowPanel();
        pausePanel.ShowPanel();
        Calibrate.CalibrateAccelerometer();
        GridManager.GetInstance().ResetGrid();
        EventManager.TriggerEvent("expandBubble");
    }

    private void EndGame()
    {
        EventManager.TriggerEvent("shrinkBubble");
    }

    private IEnumerator WinCoroutine()
    {
        // Records the won grid's encoding first, so LevelEdited sees the level as passed until it
        // changes.
        levelPassedOnce = true;
        passedLevelEncoding = GridManager.GetInstance().GetGridEncoding();
        playPanel.HidePanel();
        pausePanel.HidePanel();
        yield return new WaitForEndOfFrame();
        // Waits for the end of a frame, then until the player is movable, then one more frame end,
        // before ending the game and returning to edit mode.
        yield return new WaitUntil(() => PlayStateManager.instance.player.Movable);
        yield return new WaitForEndOfFrame();
        EventManager.TriggerEvent("endGame");
        ((EditLevelState)state).SetMode(true);
    }
}
