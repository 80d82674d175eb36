/*
 * Sends a trigger activation by network id. Unlike most events here, the trigger is resolved in
 * ReadFromStream, so Execute only activates whatever was found.
 */
using System.IO;
using Soulcraft.Entities.Trigger;

namespace Soulcraft.Multiplayer.Events
{
    public class ActivateTriggerEvent : BaseNetworkWithIdEvent
    {
        private BaseTrigger triggerToActivate;

        public ActivateTriggerEvent()
            : this(null)
        {
        }

        public ActivateTriggerEvent(BaseTrigger triggerToActivate)
        {
            this.triggerToActivate = triggerToActivate;

            // The trigger is not registered here, so it must already hold its network id when this
            // event is built.
            if (triggerToActivate != null)
            {
                NetworkIdList.Add(triggerToActivate.NetworkId);
            }
        }

        public override void Execute()
        {
            if (triggerToActivate != null)
            {
                triggerToActivate.Activate();
            }
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            triggerToActivate = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<BaseTrigger>(NetworkIdList[0]) : null;
        }
    }
}
