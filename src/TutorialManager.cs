/*
 * Maps level numbers to Tutorial objects listed in the inspector, hides them all at start, and
 * runs them in response to events. StartTutorial shows a level's tutorial only when that level is
 * not below the highest unlocked level; a coroutine then blurs and darkens the screen, waits for
 * lives, one second and a tap, and fires "startGame". Otherwise "startGame" fires at once. The
 * win, endTutorial and endGame events stop that coroutine and end the tutorial. currentTutorial is
 * the state every other method reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public TutorialItem[] tutorialItems;
    /// <summary>
    /// Keyed by level number; Dictionary.Add throws in Awake if two items share a level.
    /// </summary>
    private Dictionary<int, Tutorial> tutorials;
    private static TutorialManager instance;

    public int currentTutorial;
    public GameObject hand1;
    public GameObject hand2;
    public Panel tutorialPanel;

    public static TutorialManager Instance { get { return instance; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // Removes only this component from a duplicate, which then subscribes to nothing.
            Destroy(this);
            return;
        }

        tutorials = new Dictionary<int, Tutorial>();

        foreach (TutorialItem tutorialItem in tutorialItems)
        {
            tutorials.Add(tutorialItem.level, tutorialItem.tutorial);
            // Every tutorial begins hidden; only StartTutorial activates one.
            tutorialItem.tutorial.gameObject.SetActive(false);
        }

        EventManager.StartListening("win", EndTutorial);
        EventManager.StartListening("endTutorial", EndTutorial);
        EventManager.StartListening("endGame", EndTutorial);
        EventManager.StartListening("startTutorial", StartTutorial);
    }

    public void StartTutorial()
    {
        StartTutorial(GridManager.Instance.GetCurrentLevel());
    }

    public void StartTutorial(int tutorialIndex)
    {
        /*
         * Disable the last tutorial if there was one enabled.
         */

        if (tutorials.ContainsKey(currentTutorial))
        {
            tutorials[currentTutorial].gameObject.SetActive(false);
        }
        // Example: with MaxUnlockedLevel 5, a tutorial for level 3 is skipped and the game starts
        // at once, while a tutorial for level 5 or 7 is shown.
        if (tutorials.ContainsKey(tutorialIndex) && tutorialIndex >= SaveDataManager.instance.localCopyOfData.MaxUnlockedLevel)
        {
            tutorials[tutorialIndex].gameObject.SetActive(true);

            tutorials[tutorialIndex].Enter();
            StartCoroutine(WaitForPlayerInput());
        }
        else
        {
            EventManager.TriggerEvent("startGame");
        }

        /*
         * Set the last played tutorial level to the tutorialIndex
         */
        currentTutorial = tutorialIndex;
        // currentTutorial is updated first, so the reset and the coroutine act on the new level.
        // This also happens when that level has no tutorial.
        ResetTutorial();
    }

    IEnumerator WaitForPlayerInput()
    {
        /*
         * Give the play state the time to do its setup for the level.
         * There are delays used to give the blur time to toggle off.
         * OnSceneLoad the blur toggles off.
         */
        EventManager.TriggerEvent("blurOn");

        Color fadeColor = PlayStateManager.instance.fade.color;
        fadeColor.a = 0.75f;
        PlayStateManager.instance.fade.color = fadeColor;

        // If no game could start, polls each frame until a life is available, and abandons the
        // tutorial if the game leaves the play state meanwhile.
        if (!LivesManager.instance.StartGame())
        {
            while (LivesManager.LivesAvailable <= 0)
            {
                if (GameManager.CurrentStateID != StateID.PlayStateID)
                {
                    yield break;
                }
                yield return null;
            }
        }

        // WaitForSeconds counts scaled time, so a changed Time.timeScale stretches or shrinks this
        // delay.
        yield return new WaitForSeconds(1);

        // InputManager.Tap is polled once per frame as the wait condition.
        yield return new WaitUntil(InputManager.Tap);

        tutorials[currentTutorial].EndTutorial();

        EventManager.TriggerEvent("blurOff");
        EventManager.TriggerEvent("startGame");
    }

    public void EndTutorial()
    {
        // Stops a tutorial still waiting for its tap, which would otherwise start a game later.
        StopAllCoroutines();
        // Both hand objects are hidden whenever a tutorial ends, even on levels without one.
        hand1.SetActive(false);
        hand2.SetActive(false);
        if (tutorials.ContainsKey(currentTutorial))
        {
            tutorials[currentTutorial].EndTutorial();
        }
    }

    public void ResetTutorial()
    {
        if (tutorials.ContainsKey(currentTutorial))
        {
            tutorials[currentTutorial].Reset();
        }
    }

    public Tutorial GetCurrentTutorial()
    {
        if (tutorials.ContainsKey(currentTutorial))
        {
            return tutorials[currentTutorial];
        }
        // Callers get null when the current level has no tutorial.
        return null;
    }

    public bool CurrentLevelTutorialPresent()
    {
        return tutorials.ContainsKey(currentTutorial);
    }
}

/// <summary>
/// Inspector pairing of a tutorial with the level number that keys it.
/// </summary>
[System.Serializable]
public class TutorialItem
{
    public Tutorial tutorial;
    public int level;
}
