/*
 * Sends the end of a ShadowStabBossSkill. The constructor registers the skill and stores its id,
 * and Execute looks the skill up and calls Deactivate(true).
 */
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Multiplayer.Events
{
    public class DeactivateSkillEvent : BaseNetworkWithIdEvent
    {
        private ShadowStabBossSkill skillToDeactivate;

        public DeactivateSkillEvent()
            : this(null)
        {
        }

        public DeactivateSkillEvent(ShadowStabBossSkill skillToDeactivate)
        {
            this.skillToDeactivate = skillToDeactivate;

            if (skillToDeactivate != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(skillToDeactivate);
                NetworkIdList.Add(skillToDeactivate.NetworkId);
            }
        }

        public override void Execute()
        {
            // If there is no id, or the id is unknown locally, the skill is null and nothing
            // happens; Get also logs a warning for an unknown id.
            skillToDeactivate = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<ShadowStabBossSkill>(NetworkIdList[0]) : null;
            if (skillToDeactivate != null)
            {
                skillToDeactivate.Deactivate(true);
            }
        }
    }
}
