// Stand-in for the OneSignal push SDK: it keeps (and logs) the app id and the notification-opened handler it is set up with; no pushes arrive here.
using UnityEngine;

public class OSNotificationOpenedResult { }

public class OneSignal : MonoBehaviour
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public class UnityBuilder
    {
        public string appID;
        public string googleProjectNumber;
        public NotificationOpened notificationOpenedDelegate;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit()
        {
            Initialized = this;
            Debug.Log("OneSignal initialised: app " + appID + ", opened handler " + notificationOpenedDelegate?.Method.Name);
        }
    }

    // Stand-in: the setup completed by EndInit (null before).
    public static UnityBuilder Initialized { get; private set; }

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; } = OSInFocusDisplayOption.InAppAlert;

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
        => new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
}
