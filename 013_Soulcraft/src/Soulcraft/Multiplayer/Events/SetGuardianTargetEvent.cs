/*
 * Retargets a unit's guardian spirit on the other side. The constructor registers both units and
 * stores their ids, the unit at index 0 and the target at index 1. Execute resolves both and calls
 * SelectNewTargetUnit(target, true) on the unit's GuardianSpirit.
 */
using Soulcraft.Entities.Units;

namespace Soulcraft.Multiplayer.Events
{
    public class SetGuardianTargetEvent : BaseNetworkWithIdEvent
    {
        private BaseUnit unit;
        private BaseUnit target;

        public SetGuardianTargetEvent()
            : this(null, null)
        {
        }

        public SetGuardianTargetEvent(BaseUnit unit, BaseUnit target)
        {
            this.unit = unit;
            this.target = target;
            // Ids are added only when both units are present, so a half-filled event carries no
            // ids at all.
            if (unit != null && target != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(unit);
                NetworkIdList.Add(unit.NetworkId);
                MultiplayerSystem.Instance.ObjectManager.Register(target);
                NetworkIdList.Add(target.NetworkId);
            }
        }

        public override void Execute()
        {
            // Both lookups need at least two ids; with fewer, both stay null and nothing is done.
            unit = NetworkIdList.Count > 1 ? MultiplayerSystem.Instance.ObjectManager.Get<BaseUnit>(NetworkIdList[0]) : null;
            target = NetworkIdList.Count > 1 ? MultiplayerSystem.Instance.ObjectManager.Get<BaseUnit>(NetworkIdList[1]) : null;

            if (unit != null && target != null)
            {
                if (unit.GuardianSpirit != null)
                {
                    unit.GuardianSpirit.SelectNewTargetUnit(target, true);
                }
                else
                {
                    Delta.Utilities.Helpers.Log.Warning("Unit has no Guardian? Can not execute SetGuardianTarget!");
                }
            }
        }
    }
}
