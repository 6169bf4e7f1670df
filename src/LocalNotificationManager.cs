/*
 * Schedules and cancels Android local notifications from inspector-configured entries. Start keeps
 * the object across scenes, resolves each entry's localized text, cancels everything pending and
 * sets IsReady. When the app pauses, a lives-recharge notification may be scheduled, and when
 * focus returns, entries flagged toBeClearedOnFocus are cancelled. Daily-reward notifications are
 * scheduled by callers, either from the timer's full length or from the time left since the last
 * claim. Every path goes through CreateNotification, which finds the entry whose name equals the
 * type's string.
 */
using Assets.SimpleAndroidNotifications;
using System;
using System.Collections.Generic;
using UnityEngine;
using NotificationManager = Assets.SimpleAndroidNotifications.NotificationManager;

public class LocalNotificationManager : MonoBehaviour
{
    #region Members
    private static LocalNotificationManager localNotificationManager;

    public List<LocalNotification> localNotifications = new List<LocalNotification>();

    /// <summary>
    /// Defaults to 1.
    /// </summary>
    private int badgeNumber = 1;

    [Space]
    public RewardTimerManager rewardTimer;


    private bool isReady = false;
    #endregion

    #region Properties
    public static LocalNotificationManager instance
    {
        get
        {
            if (!localNotificationManager)
            {
                localNotificationManager = FindObjectOfType<LocalNotificationManager>();
                if (!localNotificationManager)
                {
                    Debug.LogError("No active instance of the LocalNotificationManager script was found");
                }
            }
            return localNotificationManager;
        }
    }

    public bool IsReady
    {
        get
        {
            return isReady;
        }
    }
    #endregion

    #region Methods

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        foreach (LocalNotification localNotification in localNotifications)
        {
            localNotification.titleText = LocalizationManager.Instance.GetLocalizedValue(localNotification.titleKey);
            localNotification.bodyText = LocalizationManager.Instance.GetLocalizedValue(localNotification.bodyKey);
        }

        NotificationManager.CancelAll();

        isReady = true;
    }

    private void OnValidate()
    {
        foreach (LocalNotification localNotification in localNotifications)
        {
            // Keeps each entry's name equal to its type's string, which is the key
            // CreateNotification searches by.
            localNotification.name = localNotification.type.ToString();
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            ClearNotifications();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            CreateLivesNotification();
    }

    public void CreateLivesNotification()
    {
        int livesAvailable = SaveDataManager.instance.GetLivesAvailable();
        int maxLives = LivesManager.instance.timerLivesLimit;

        // Schedules only when lives are more than five below the cap. With cap 10 and 3 lives: 3 <
        // 5, so 7 refills × the timer's seconds per refill.
        if (livesAvailable < maxLives - 5)
        {
            int iterationsLeft = maxLives - livesAvailable;
            int totalSecondsToWait = LivesManager.instance.livesTimer.TotalSecondsToWait;
            int totalSecondsDelay = iterationsLeft * totalSecondsToWait;
            TimeSpan delay = TimeSpan.FromSeconds(totalSecondsDelay);
            CreateNotification(LocalNotificationTypes.LIVES_RECHARGE.ToString(), delay);
        }
    }
    public void CreateRewardNotification()
    {
        int secondsToWait = rewardTimer.TotalSecondsToWait;
        TimeSpan delay = TimeSpan.FromSeconds(secondsToWait);
        CreateNotification(LocalNotificationTypes.DAILY_REWARD.ToString(), delay);
    }

    public void CreateRewardNotificationFromTimerCheck(DateTime actualTime)
    {
        DateTime lastRewardClaimed = SaveDataManager.instance.GetLastRewardClaimed();
        // The cast to int drops fractional seconds.
        int elapsedTime = (int)(actualTime - lastRewardClaimed).TotalSeconds;

        int totalTime = rewardTimer.TotalSecondsToWait;

        // Fires when the full wait has passed since the last claim. With a 86400-second wait and
        // 3600 seconds elapsed, the delay is 82800 seconds.
        TimeSpan delay = TimeSpan.FromSeconds(totalTime - elapsedTime);
        CreateNotification(LocalNotificationTypes.DAILY_REWARD.ToString(), delay);
    }

    void RegisterNotificationSettings()
    {
    }

    void CreateNotification(string localNotificationName, TimeSpan delay)
    {
        // List.Find returns null when no entry's name matches, and reading its fields below would
        // then throw.
        LocalNotification localNotification = localNotifications.Find(x => x.name == localNotificationName);

        // The entry's ID becomes the platform notification ID, which ClearNotifications later uses
        // to cancel it.
        NotificationParams notificationParams = new NotificationParams
        {
            Id = localNotification.ID,
            Delay = delay,
            Title = localNotification.titleText,
            Message = localNotification.bodyText,
            Ticker = localNotification.bodyText,
            Sound = true,
            Vibrate = true,
            Light = true,
            SmallIcon = NotificationIcon.App,
            SmallIconColor = new Color(46f / 255f, 44f / 255f, 47f / 255f),
            LargeIcon = "app_icon"
        };

        NotificationManager.SendCustom(notificationParams);
    }

    void ClearNotifications()
    {
        foreach (LocalNotification localNotification in localNotifications)
        {
            if (localNotification.toBeClearedOnFocus)
            {
                NotificationManager.Cancel(localNotification.ID);
            }
        }
    }
    #endregion
}
