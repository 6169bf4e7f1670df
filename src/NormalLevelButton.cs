/*
 * One button of the level-select list, holding a zero-based level index. Init subscribes the
 * appearance refresh to both the grid's onNextLevel and the LevelManager's SetButtonsAppearance. A
 * click sets the grid's level, then either starts play from the menu or runs the play state's
 * menu-enter coroutine. It also hides the levels panel, ends the tutorial, turns abilities off and
 * refreshes every button. Appearance follows save data: the max unlocked level and the current
 * level carry the shared marker images, earlier levels are enabled, later ones are disabled, and
 * cheated levels override the text color.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Object = UnityEngine.Object;

public class NormalLevelButton : LevelButton
{
    public Text levelNumberText;
    public CollectableLevelGUI collectableLevelGUI;
    
    private int levelNumber;
    private LevelManager levelManager;

    public void Init(int _levelNumber, LevelManager _levelManager)
    {
        gameObject.name = "Level " + _levelNumber;
        levelNumber = _levelNumber;
        levelNumberText.text = _levelNumber + 1 + string.Empty;
        levelManager = _levelManager;
        // These subscriptions are added on every Init call, so each Init adds one more refresh per
        // event.
        GridManager.GetInstance().onNextLevel += SetButtonAppearance;
        levelManager.SetButtonsAppearance += SetButtonAppearance;
        collectableLevelGUI.Init(levelNumber);

        SetButtonAction(OnClick);
    }

    public void OnClick()
    {
        SetLevel();
        if (GameManager.GetInstance().GetCurrentStateID() == StateID.MenuStateID)
        {
           GameManager.GetInstance().Play();
        }
        else
        {
            PlayStateManager.instance.StartMenuEnterCoroutine();
            // The pause panel's fade goes, as after Resume.
            EventManager.TriggerEvent("gameFadeOff");
        }

        GameObject.Find("LevelsPanel").GetComponent<Panel>().HidePanel();
        
        EventManager.TriggerEvent("endTutorial");
        // Refreshes all buttons so the shared marker images move to the new current level.
        levelManager.SetButtonsAppearance();
        AbilityManager.SetAbility(Ability.OFF);
        TutorialManager.Instance.tutorialPanel.ShowPanel();
    }

    public void SetLevel()
    {
        GridManager.GetInstance().SetCurrentLevel(levelNumber);
    }


    public void SetButtonAppearance()
    {
        // Max unlocked is checked first; if it is also the current level, both marker images are
        // parented here and the text stays black.
        if (levelNumber == SaveDataManager.LocalCopyOfData.MaxUnlockedLevel)
        {
            levelNumberText.color = ColorManager.Instance.GetColor("black");
            // There is a single shared marker image, so SetParent moves it away from whichever
            // button held it before.
            levelManager.maxUnlockedLevelImage.SetParent(transform);
            levelNumberText.transform.SetAsLastSibling();
            levelManager.maxUnlockedLevelImage.localPosition = Vector3.zero;
            if (levelNumber == SaveDataManager.LocalCopyOfData.CurrentLevel)
            {
                levelManager.currentLevelImage.SetParent(transform);
                levelNumberText.transform.SetAsLastSibling();
                levelManager.currentLevelImage.localPosition = Vector3.zero;
                levelNumberText.color = ColorManager.Instance.GetColor("black");
            }
            GetComponent<Button>().interactable = true;
        }
        else if (levelNumber == SaveDataManager.LocalCopyOfData.CurrentLevel)
        {
            levelNumberText.color = ColorManager.Instance.GetColor("current");
            levelManager.currentLevelImage.SetParent(transform);
            levelNumberText.transform.SetSiblingIndex(2);
            levelManager.currentLevelImage.localPosition = Vector3.zero;
            GetComponent<Button>().interactable = true;
        }
        else if (levelNumber < SaveDataManager.LocalCopyOfData.MaxUnlockedLevel)
        {
            // Earlier levels turn "current" colored only when all 3 collectables were taken, and
            // otherwise "unlocked".
            levelNumberText.color = SaveDataManager.instance.GetLevelCollectedCollectables(levelNumber) == 3 ? ColorManager.Instance.GetColor("current") :  ColorManager.Instance.GetColor("unlocked");
            GetComponent<Button>().interactable = true;
        }
        else
        {
            levelNumberText.color = ColorManager.Instance.GetColor("locked");
            GetComponent<Button>().interactable = false;
        }

        // Runs after every branch, so it overrides the color chosen above but leaves interactable
        // unchanged; the key is "lock3" when GetCheatedLevelLevelOfCheat is true and "lock1"
        // otherwise.
        if (SaveDataManager.instance.IsLevelCheatedLevel(levelNumber))
        {
            var colorKey = SaveDataManager.instance.GetCheatedLevelLevelOfCheat(levelNumber) ? "lock3" : "lock1";
            levelNumberText.color = ColorManager.Instance.GetColor(colorKey);
        }
    }
}
