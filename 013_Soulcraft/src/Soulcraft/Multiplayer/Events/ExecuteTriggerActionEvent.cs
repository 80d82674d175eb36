/*
 * Runs a trigger action on the other side. The action is registered and its id is sent. Execute
 * resolves the id and runs the action against the current level, with true as the second argument.
 */
using Soulcraft.Entities.Trigger;

namespace Soulcraft.Multiplayer.Events
{
    public class ExecuteTriggerActionEvent : BaseNetworkWithIdEvent
    {
        private TriggerAction actionToExecute;

        public ExecuteTriggerActionEvent()
            : this(null)
        {
        }

        public ExecuteTriggerActionEvent(TriggerAction actionToExecute)
        {
            this.actionToExecute = actionToExecute;

            if (actionToExecute != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(actionToExecute);
                NetworkIdList.Add(actionToExecute.NetworkId);
            }
        }

        public override void Execute()
        {
            // An empty id list leaves the action null, so nothing is executed.
            actionToExecute = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<TriggerAction>(NetworkIdList[0]) : null;
            if (actionToExecute != null)
            {
                actionToExecute.Execute(Program.RootScene.Level, true);
            }
        }
    }
}
