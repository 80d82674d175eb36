/*
 * Gives the receiving side's initial dialog the same end action the host has. GetLevelEntities
 * queues the action for creation and sends this event. Execute resolves the action by id and
 * assigns it to the current level's InitialDialog.
 */
using Soulcraft.Entities.Trigger;
using Soulcraft.Level;
using Delta.Utilities.Helpers;

namespace Soulcraft.Multiplayer.Events
{
    public class SetInitialDialogEndActionEvent : BaseNetworkWithIdEvent
    {
        private TriggerAction dialogEndAction;

        public SetInitialDialogEndActionEvent()
            : this(null)
        {
        }

        public SetInitialDialogEndActionEvent(TriggerAction dialogEndAction)
        {
            this.dialogEndAction = dialogEndAction;

            if (dialogEndAction != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(dialogEndAction);
                NetworkIdList.Add(dialogEndAction.NetworkId);
            }
        }

        public override void Execute()
        {
            dialogEndAction = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<TriggerAction>(NetworkIdList[0]) : null;
            if (dialogEndAction != null)
            {
                SoulcraftLevel level = Program.RootScene.Level;
                // A level without an initial dialog only logs a warning, and the resolved action
                // is not attached anywhere.
                if (level.InitialDialog != null)
                {
                    level.InitialDialog.DialogEndAction = dialogEndAction;
                }
                else
                {
                    Log.Warning("SoulcraftLevel has no InitialDialog, can not setup DialogEndAction!");
                }
            }
        }
    }
}
