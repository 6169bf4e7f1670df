// Stand-in for Simple Android Notifications' NotificationManager: scheduled local notifications are kept (with their delay) instead of being handed to Android, and logged.
using System.Collections.Generic;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        static readonly List<NotificationParams> scheduled = new List<NotificationParams>();

        // Stand-in: the notifications waiting to be shown, in the order they were sent.
        public static IReadOnlyList<NotificationParams> Scheduled => scheduled;

        // A notification with the same id replaces the earlier one, as on Android.
        public static int SendCustom(NotificationParams notificationParams)
        {
            scheduled.RemoveAll(n => n.Id == notificationParams.Id);
            scheduled.Add(notificationParams);
            UnityEngine.Debug.Log("Notification " + notificationParams.Id + " scheduled in " + notificationParams.Delay + ": " + notificationParams.Title + " / " + notificationParams.Message);
            return notificationParams.Id;
        }

        public static void Cancel(int id)
        {
            if (scheduled.RemoveAll(n => n.Id == id) > 0) UnityEngine.Debug.Log("Notification " + id + " cancelled");
        }

        public static void CancelAll()
        {
            scheduled.Clear();
            UnityEngine.Debug.Log("Notifications cancelled");
        }
    }
}
