namespace Soulcraft.PushNotifications
{
    /// <summary>
    /// Platform hook for showing local notifications to the user.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Shows a notification on the device.
        /// </summary>
        /// <param name="text"></param>
        void ShowNotification(string text);
    }
}
