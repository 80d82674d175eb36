/*
 * Runs a unit's death handling on the other side. The constructor registers the unit and stores
 * its id. Execute resolves the unit and calls OnDeathDirect with no source and a default Damage.
 */
using Soulcraft.Engine;
using Soulcraft.Entities.Units;

namespace Soulcraft.Multiplayer.Events
{
    public class OnDeathEvent : BaseNetworkWithIdEvent
    {
        private BaseUnit unitToKill;

        public OnDeathEvent()
            : this(null)
        {
        }

        public OnDeathEvent(BaseUnit unitToKill)
        {
            this.unitToKill = unitToKill;

            if (unitToKill != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(unitToKill);
                NetworkIdList.Add(unitToKill.NetworkId);
            }
        }

        public override void Execute()
        {
            // If the id list is empty or the id is unknown, the unit is null and no death handling
            // runs.
            unitToKill = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<BaseUnit>(NetworkIdList[0]) : null;
            if (unitToKill != null)
            {
                unitToKill.OnDeathDirect(null, default(Damage));
            }
        }
    }
}
