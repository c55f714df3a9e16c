namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// The <c>NotificationIcon</c> enumeration defines icons that can be used for notification.<para />
    /// For each value present small icon for status bar and large icon that appears in notification or right bottom corner in large icon.
    /// </summary>
    public enum NotificationIcon
    {
        /// <summary>
        /// Values are implicit, 0 for Bell to 19 for Wrench; inserting one shifts every later
        /// value.
        /// </summary>
        Bell, Biohazard, Clock, Cloud, Coin, Crown, Diamond, Dollar, Event, Gear,
        Heart, Message, Power, Return, Save, Search, Skull, Star, Sync, Wrench
    }
}
