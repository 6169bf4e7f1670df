/*
 * Builds ten slots for custom levels and connects each slot's button to loading a grid from save
 * data and saving it back. On Start the manager creates one button per slot and initializes it
 * from the saved custom level. It then adds click listeners that run in the order added: trigger
 * "blurOff", slide the panel toward "right", record the slot as selected, decode the slot into the
 * grid, and set the edit mode to true. Saving goes through the manager, which forwards to the
 * button at selectedLevel, so the slot saved is the one last clicked.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Object = UnityEngine.Object;

public class EditableLevelButton : LevelButton
{
    public Text buttonText;

    private string levelEncoding;
    public string LevelEncoding { get { return levelEncoding;} set { levelEncoding = value;}}
    private int levelNumber;

    public void Init(int _levelNumber, string _levelEncoding, EditableLevelsManager _editableLevelsManager)
    {
        levelNumber = _levelNumber;
        // Numeric addition runs before string concatenation, so slot 0 is shown as "1".
        buttonText.text = _levelNumber + 1 + string.Empty;
        levelEncoding = _levelEncoding;
        // A slot still holding SaveData.emptyLevel gets the "locked" color, and any other slot
        // gets "current".
        if(levelEncoding == SaveData.emptyLevel)
            buttonText.color = ColorManager.Instance.GetColor("locked");
        else
            buttonText.color = ColorManager.Instance.GetColor("current");
    }
    
    public void SetLevel()
    {
        // The grid object is filled from the stored encoding before ResetGrid rebuilds the grid,
        // and the edit timer then takes the decoded time.
        GridManager.GetInstance().GetGridObject().Decode(levelEncoding);
        GridManager.Instance.ResetGrid();
        EditLevelStateManager.instance.SetTime(GridManager.Instance.gridObject.time);
        // The slot is passed only if it was saved as passed with this code.
        EditLevelStateManager.instance.passedLevelEncoding = SaveDataManager.instance.IsCustomLevelPassed(levelNumber) ? levelEncoding : null;
        ((EditLevelState)EditLevelStateManager.instance.state).LevelEdited();
    }

    public void SaveCustomLevel()
    {
        levelEncoding = GridManager.GetInstance().GetGridObject().Encode();
        // Stores the fresh encoding together with whether the edit state has seen this level
        // passed at least once.
        SaveDataManager.instance.SaveCustomLevelData(levelNumber, levelEncoding,EditLevelStateManager.instance.levelPassedOnce);
        // Recolors because saving can turn an empty slot into a filled one, or clear it back to
        // empty.
        buttonText.color = levelEncoding == SaveData.emptyLevel ? ColorManager.Instance.GetColor("locked") : ColorManager.Instance.GetColor("current");
    }
}

public class EditableLevelsManager : MonoBehaviour
{
    private static EditableLevelsManager editableLevelsManager;

    public static EditableLevelsManager instance
    {
        get
        {
            if (!editableLevelsManager)
            {
                editableLevelsManager = FindObjectOfType(typeof(EditableLevelsManager)) as EditableLevelsManager;
                if (!editableLevelsManager)
                    Debug.LogError("No active instance of the EditLevelManager script was found");
            }
            return editableLevelsManager;

        }
    }
    
    public Transform levelButtonPrefab;
    
    public Panel panel;
    public int selectedLevel;

    public Transform parentObject;
    
    /// <summary>
    /// The array length sets the slot count, and Start fills every index.
    /// </summary>
    internal EditableLevelButton[] levelButtons = new EditableLevelButton[10];
    
    private void Start()
    {
        for (int i = 0; i < levelButtons.Length; i++)
        {
            Transform level = Utilities.CreateAsTransform(levelButtonPrefab, Vector3.zero);
            level.SetParent(parentObject);
            level.localScale = Vector3.one/2f;
            EditableLevelButton editableLevelButton = level.gameObject.GetComponent<EditableLevelButton>();
            editableLevelButton.Init(i, SaveDataManager.instance.localCopyOfData.GetCustomLevel(i), this);
            editableLevelButton.SetButtonActionParam(EventManager.TriggerEvent, "blurOff");
            editableLevelButton.SetButtonActionParam(panel.ToggleInNewDirection, "right");
            // The slot index is captured per button, so each click records its own slot.
            editableLevelButton.SetButtonActionParam(SetSelectedLevel, i);
            editableLevelButton.SetButtonAction(editableLevelButton.SetLevel);
            levelButtons[i] = editableLevelButton;
            // Added after SetLevel, so on a click the mode switch runs only once the grid is
            // loaded.
            editableLevelButton.SetButtonActionParam(((EditLevelState)EditLevelStateManager.instance.state).SetMode, true);
        }
        
    }

    public void SetSelectedLevel(int selectedLevel)
    {
        this.selectedLevel = selectedLevel;
    }

    public void SaveCustomLevel()
    {
        // Relies on selectedLevel having been set by a slot's click listener.
        levelButtons[selectedLevel].SaveCustomLevel();
    }
    

}
