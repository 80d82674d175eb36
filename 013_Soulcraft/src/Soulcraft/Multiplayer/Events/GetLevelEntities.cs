/*
 * Executed by the host to send level data to a joining player. It queues creation of every tracked
 * level object, then the initial dialog's end action together with the event that attaches it,
 * then the first gate, and finally ContinuePreloadLevelEvent.
 */
using Soulcraft.Level;

namespace Soulcraft.Multiplayer.Events
{
    public class GetLevelEntities : BaseNetworkEvent
    {
        public override void Execute()
        {
            // Send all level-objects

            MultiplayerSystem.Instance.ObjectManager.SendCreateLevelEntites();

            // Send dialog

            SoulcraftLevel level = Program.RootScene.Level;

            // The end action is queued only when both the dialog and its action exist.
            if (level.InitialDialog != null && level.InitialDialog.DialogEndAction != null)
            {
                MultiplayerSystem.Instance.ObjectManager.AddToCreateList(level.InitialDialog.DialogEndAction);
                MultiplayerSystem.Instance.EventManager.AddSendEvent(new SetInitialDialogEndActionEvent(level.InitialDialog.DialogEndAction));
            }

            // Send opened gates

            if (level.FirstGate != null)
            {
                MultiplayerSystem.Instance.EventManager.AddSendEvent(new SpawnHellgateEvent(level.FirstGate, true));
            }

            // Continue loading

            MultiplayerSystem.Instance.EventManager.AddSendEvent(new ContinuePreloadLevelEvent());
        }
    }
}
