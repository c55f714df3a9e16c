namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// The <c>NotificationExecuteMode</c> enumeration defines how notifications will be set in Android OS.<para />
    /// The Android provides several modes for their notifications managers (for issuing an alarm at a given time).<para />
    /// In low power mode, with device battery save, the system will restrict our notifications in timing when we use methods: Inexact and Exact.<para />
    /// For more information, see Android Developers site API: www.developer.android.com
    /// </summary>
    public enum NotificationExecuteMode
    {
        /// <summary>
        /// Inexact alarm may be inaccurate when device enters doze mode.
        /// </summary>
        Inexact,

        /// <summary>
        /// Hard accurate alarm, will not work while device is in doze mode<para />
        /// or in low power mode (when user turned on Battery saver mode).<para />
        /// And may not always be very accurate. Alarms are guaranteed not to occur earlier than expected, <para />
        /// but stock Android does fire late at times.
        /// </summary>
        Exact,

        /// <summary>
        /// Hard accurate alarm, will work even when idle. This API should be used only when you need hard accurate alarms,<para />
        /// because this mode drains battery really fast. Will not work on Android versions before 6.0 (API level 23).
        /// </summary>
        ExactAndAllowWhileIdle,
    }
}
