/*
 * Kills a unit by network id. The id is resolved in ReadFromStream, and Execute calls KillUnit
 * with no killer and a default Damage.
 */
using System.IO;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;

namespace Soulcraft.Multiplayer.Events
{
    public class KillUnitEvent : BaseNetworkWithIdEvent
    {
        private BaseUnit unitToKill;

        public KillUnitEvent()
            : this(null)
        {
        }

        public KillUnitEvent(BaseUnit unitToKill)
        {
            this.unitToKill = unitToKill;

            // The unit is not registered here, so its network id must be assigned before this
            // event is created.
            if (unitToKill != null)
            {
                NetworkIdList.Add(unitToKill.NetworkId);
            }
        }

        public override void Execute()
        {
            if (unitToKill != null)
            {
                unitToKill.KillUnit(null, default(Damage));
            }
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            unitToKill = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<BaseUnit>(NetworkIdList[0]) : null;
        }
    }
}
