/*
 * Pause screen component that registers itself as the single instance, creates its PauseState, and
 * keeps the level number and localized title up to date. The text is refreshed on "win" and
 * "changeLevel", and once at Start after localization is ready.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;

public class PauseStateManager : StateManager
{
    private static PauseStateManager instance;

    public CanvasGroup canvasGroup;
    public Text levelNumber;
    public Text levelText;

    public static PauseStateManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this);
        }

        state = new PauseState(this);

        EventManager.StartListening("win", UpdateText);
        EventManager.StartListening("changeLevel", UpdateText);
    }

    IEnumerator Start()
    {
        yield return new WaitUntil(() => LocalizationManager.Instance.IsReady);
        UpdateText();
    }

    void UpdateText()
    {
        // The level index is shown 1-based, and the title key is built from the 0-based index.
        // Example: index 0 shows "1" and uses "levelTitle0".
        int currentLevelInt = GridManager.Instance.GetCurrentLevel();
        levelNumber.text = (currentLevelInt + 1) + "";
        levelText.text = LocalizationManager.Instance.GetLocalizedValue("levelTitle" + currentLevelInt);
    }
}
