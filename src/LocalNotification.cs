/*
 * Describes one local notification as edited in the inspector: its type, platform ID, localization
 * keys for title and body, an optional timer, and whether it is cancelled when the app regains
 * focus. The manager sets name from type in the editor and fills titleText and bodyText from the
 * keys at startup. It also finds entries by name when scheduling.
 */
using UnityEngine;

[System.Serializable]
public class LocalNotification
{
    //Custom Inspector Variables
    [HideInInspector]
    public string name;

    [Tooltip("The Type of LocalNotification")]
    public LocalNotificationTypes type;

    [Tooltip("True for notifications linked to parameters that can change while the Player is using the app (i.e., Recharging Lives that can be gained or used while playing). False if the notification can be shown in a FIXED moment in the future (i.e., Daily Reward). ")]
    public bool toBeClearedOnFocus;

    [Tooltip("The timer to be used to correctly schedule the local notification")]
    public Timer optionalLinkedTimer;

    [Tooltip("The ID of the LocalNotification")]
    public int ID;

    [Tooltip("The Title key of the Local Notification")]
    public string titleKey;

    [Tooltip("The Body key of the Local Notification")]
    public string bodyKey;

    //Hidden Variables
    [HideInInspector]
    public string titleText;

    [HideInInspector]
    public string bodyText;
}
