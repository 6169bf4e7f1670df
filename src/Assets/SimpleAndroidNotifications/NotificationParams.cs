/*
 * Settings for one scheduled Android notification: id, delay, texts, icons and feedback options,
 * with sound, vibration and light on by default.
 */
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        public bool Sound = true;
        public bool Vibrate = true;
        public bool Light = true;
    }
}
