/*
 * A hook that only copies its three constructor arguments into the base's TargetHookId,
 * OnActivated and EventType, adding no logic of its own.
 */
using Delta;
using Delta.UserInterface.Hooks;
using System.Diagnostics.CodeAnalysis;

namespace Soulcraft.UI.Hooks.Notifications
{
    class NotificationHook : BaseHook
    {
        public NotificationHook(HookEventTypes uiEvent, string hookTargetElement, OnActivatedEventHandler optionalExectionCode)
        {
            TargetHookId = hookTargetElement;
            OnActivated = optionalExectionCode;
            EventType = uiEvent;
        }
    }
}
