/*
 * Builds a BaseHook from its three parts: the event type, the target hook identifier and the
 * handler run on activation.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;

namespace Soulcraft.UI.Hooks
{
    public class SoulcraftUIHook : BaseHook
    {
        public SoulcraftUIHook(HookEventTypes eventType, string targetHookId, OnActivatedEventHandler action)
        {
            EventType = eventType;
            TargetHookId = targetHookId;
            OnActivated = action;
        }
    }
}
