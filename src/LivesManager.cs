/*
 * Tracks the player's lives, shows them in UI labels and drives a recharge timer that refills
 * lives up to a cap. Awake reads the saved count and subscribes to events: a player death
 * decrements and saves the count, then raises "updateLivesText" and "livesChanged", which refresh
 * the labels, the timer and the recharge button. Start first waits for GetRemoteSettings to load
 * the cap, the first-run lives and the seconds per refill. Only then does it draw the labels, set
 * the timer's remaining refills and decide whether the recharge button shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LivesManager : MonoBehaviour
{
    #region Members


    /// <summary>
    /// Cached instance, filled lazily by the instance getter.
    /// </summary>
    private static LivesManager livesManager;

    public Text[] livesText;
    public Text[] deathLivesText;
    public Panel outOfLivesPanel;

    [HideInInspector]
    public int timerLivesLimit;
    public Timer livesTimer;
    [HideInInspector]
    public int firstRunPlayerLives;

    public Button rechargeNowButton;
    public Text reloadAdQuantityText;

    //Internal vars
    int livesAvailable;

    #endregion

    #region Properties

    /// <summary>
    /// Finds the component in the scene on first use and caches it; if none exists, it logs an
    /// error and returns null.
    /// </summary>
    public static LivesManager instance
    {
        get
        {
            if (!livesManager)
            {
                livesManager = FindObjectOfType<LivesManager>();
                if (!livesManager)
                {
                    Debug.LogError("No active instance of the LivesManager script found");
                }

            }
            return livesManager;
        }
    }

    public static int LivesAvailable
    {
        get
        {
            return instance.livesAvailable;
        }
    }

    #endregion

    #region Methods
    void Awake()
    {
        EventManager.StartListening("updateLivesText", UpdateLivesText);
        EventManager.StartListening("livesChanged", CheckTimer);
        EventManager.StartListening("onPlayerDeath", DecrementLives);

        //Reload Button Checker
        EventManager.StartListening("livesChanged", () =>
        {
            if (LivesAvailable < instance.timerLivesLimit)
                rechargeNowButton.gameObject.SetActive(true);
            else
                rechargeNowButton.gameObject.SetActive(false);
        });

        livesAvailable = SaveDataManager.instance.GetLivesAvailable();
    }

    IEnumerator Start()
    {
        // Runs alongside this coroutine. The wait below holds until the remote-parameter counter
        // reaches its target, to which GetRemoteSettings adds 3.
        StartCoroutine(GetRemoteSettings(Time.time));

        yield return new WaitUntil(() => RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync);

        UpdateLivesText();

        CheckTimerStart();

        if (LivesAvailable < instance.timerLivesLimit)
            rechargeNowButton.gameObject.SetActive(true);
        else
            rechargeNowButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only adds lives while below the cap, but always recomputes the timer's remaining refills
    /// afterwards.
    /// </summary>
    public void TimerAddLifes(int lives)
    {
        if (livesAvailable < timerLivesLimit)
        {
            AddLives(lives);
        }

        CheckTimerStart();
    }

    /// <summary>
    /// Delegates to the shop, which does not change livesAvailable here. The cached count is
    /// re-read from save data the next time UpdateLivesText or DecrementLives runs.
    /// </summary>
    public void AddLives(int lives)
    {
        ShopManager.instance.AddLives(lives);
    }

    /// <summary>
    /// Returns whether a run may start, and shows the out-of-lives panel when the count is zero or
    /// below.
    /// </summary>
    public bool StartGame()
    {
        if (livesAvailable > 0)
        {
            return true;
        }

        outOfLivesPanel.ShowPanel();

        return false;
    }

    public void GoToGame()
    {
        outOfLivesPanel.HidePanel();

        // Play is started only from the menu state; from any other state, only the panel is
        // hidden.
        if (GameManager.CurrentStateID == StateID.MenuStateID)
        {
            GameManager.Instance.Play();
        }
    }

    private void UpdateLivesText()
    {
        // Re-reads the saved count so the labels reflect lives added elsewhere, for example
        // through the shop.
        livesAvailable = SaveDataManager.instance.GetLivesAvailable();

        foreach (Text label in livesText)
        {
            label.text = livesAvailable + "<size=14>/" + timerLivesLimit + "</size>";
        }

        foreach (Text label in deathLivesText)
        {
            label.text = livesAvailable + "";
        }

        // Shows how many lives a reward ad would give, capped at the ad amount. With cap 5, ad
        // amount 2 and 1 life, the gap 4 exceeds 2, so "x2"; with 4 lives, the gap is 1, so "x1".
        reloadAdQuantityText.text = "x" + (((timerLivesLimit - livesAvailable) > AdsManager.instance.livesForRewardAd) ? AdsManager.instance.livesForRewardAd : (timerLivesLimit - livesAvailable));
    }

    void DecrementLives()
    {
        // Deaths outside the play state cost nothing.
        if (GameManager.CurrentStateID != StateID.PlayStateID)
        {
            return;
        }


        // Checks the cached count before re-reading save data, so a zero cache skips the decrement
        // even if the saved value differs.
        if (livesAvailable == 0)
        {
            return;
        }
        livesAvailable = SaveDataManager.instance.GetLivesAvailable();

        // The compound assignment lowers the field and passes the new value to be saved in one
        // step.
        SaveDataManager.instance.SaveLivesAvailable(livesAvailable -= 1);

        EventManager.TriggerEvent("updateLivesText");
        EventManager.TriggerEvent("livesChanged");
    }

    void CheckTimerStart()
    {
        // Sets the remaining refills and starts the timer if it is not running. With cap 5 and 2
        // lives, that is 3; with 7 lives, it clamps to 0.
        livesTimer.iterationsLeft = Mathf.Clamp(timerLivesLimit - livesAvailable, 0, timerLivesLimit);
        if (livesTimer.iterationsLeft > 0 && !livesTimer.TimerRunning)
            livesTimer.RestartTimer();
    }

    /// <summary>
    /// Same rule as CheckTimerStart without the clamp: at or above the cap the refills drop to 0.
    /// Otherwise they are set to the gap, and the timer restarts if idle.
    /// </summary>
    void CheckTimer()
    {
        if (livesAvailable >= timerLivesLimit)
        {
            livesTimer.iterationsLeft = 0;
        }
        else
        {
            livesTimer.iterationsLeft = timerLivesLimit - livesAvailable;
            if (!livesTimer.TimerRunning)
            {
                livesTimer.RestartTimer();
            }
        }
    }

    private IEnumerator GetRemoteSettings(float startTime)
    {
        // Polls each frame until the remote settings report ready or the manager's timeout
        // elapses. Either way, the values below are read from the manager and the counter is
        // bumped.
        while (!RemoteSettingsManager.Instance.Ready && Time.time - startTime < RemoteSettingsManager.Instance.Timeout)
        {
            yield return null;
        }

        timerLivesLimit = RemoteSettingsManager.Instance.Remote_livesRechargeTankCapacity;
        firstRunPlayerLives = RemoteSettingsManager.Instance.Remote_firstLaunchLives;
        livesTimer.TotalSecondsToWait = RemoteSettingsManager.Instance.Remote_livesRechargeTotalSeconds;

        RemoteSettingsManager.Instance.NumberOfRemoteParametersReady += 3;
    }
    #endregion
}
