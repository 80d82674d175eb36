using Delta.UserInterface;
using Delta.UserInterface.Base;
using Soulcraft.UI.Notifications.Tutorial;
using Soulcraft.Helpers;
using Delta.UserInterface.I18n;

namespace Soulcraft.Notifications
{
    /// <summary>
    /// Checks for pending notifications that should be shown for the given element.
    /// </summary>
    public interface NotificationManager
    {
        /// <summary>
        /// Returns whether a notification was found for the given element.
        /// </summary>
        bool CheckForNotifications(BaseElement invokedElement);
    }
}
