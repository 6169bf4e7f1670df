// Stand-in for Simple Android Notifications' NotificationManager: scheduled local notifications are kept (with their delay) instead of being handed to Android.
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
            Cancel(notificationParams.Id);
            scheduled.Add(notificationParams);
            return notificationParams.Id;
        }

        public static void Cancel(int id) => scheduled.RemoveAll(n => n.Id == id);

        public static void CancelAll() => scheduled.Clear();
    }
}
