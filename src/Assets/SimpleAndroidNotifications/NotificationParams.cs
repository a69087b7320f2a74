using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    // For more information go to https://developer.android.com/reference/android/app/Notification.Builder.html

    public class NotificationParams
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>The Id.</value>
        public int Id;

        /// <summary>
        /// Gets or sets a value indicating whether the notification will vibrate.
        /// </summary>
        /// <value>A value indicating whether the notification will vibrate.</value>
        public bool Vibrate = true;

        /// <summary>
        /// Gets or sets a value indicating whether the device may play a sound for the notification.
        /// </summary>
        /// <value>A value indicating whether the device may play a sound for the notification.</value>
        public bool Sound = true;

        /// <summary>
        /// Gets or sets a value indicating whether the device may blink it's notification light LED.
        /// </summary>
        /// <value>A value indicating whether the device may blink it's notification light LED.</value>
        public bool Light = true;

        /// <summary>
        /// Gets or sets the delay before notification will be shown on the notification bar.
        /// </summary>
        /// <value>The delay.</value>
        public TimeSpan Delay;

        /// <summary>
        /// Gets or sets the title of the notification. The title in the RemoteView's template.
        /// </summary>
        /// <value>The title of the notification.</value>
        public string Title;

        /// <summary>
        /// Gets or sets the message of the notification. The text in the RemoteView's template.
        /// </summary>
        /// <value>The message of the notification.</value>
        public string Message;

        /// <summary>
        /// Gets or sets custom content to be shown in status bar when this notification appears.
        /// </summary>
        /// <value>The ticker.</value>
        public string Ticker;

        /// <summary>
        /// Gets or sets the small icon.
        /// </summary>
        /// <value>The small icon.</value>
        public NotificationIcon SmallIcon;

        /// <summary>
        /// Gets or sets the small icon color.
        /// </summary>
        /// <value>The small icon color.</value>
        public Color SmallIconColor;

        /// <summary>
        /// Gets or sets the large icon.
        /// </summary>
        /// <value>The large icon.</value>
        public string LargeIcon;
    }
}
