/*
 * Asks the other side to keep a skill active. The constructor registers the skill and stores its
 * id, and Execute resolves the id and calls KeepActive(true).
 */
using Soulcraft.Skills;

namespace Soulcraft.Multiplayer.Events
{
    public class KeepSkillActiveEvent : BaseNetworkWithIdEvent
    {
        private ActiveSkill skillToKeepActive;

        public KeepSkillActiveEvent()
            : this(null)
        {
        }

        public KeepSkillActiveEvent(ActiveSkill skillToKeepActive)
        {
            this.skillToKeepActive = skillToKeepActive;

            if (skillToKeepActive != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(skillToKeepActive);
                NetworkIdList.Add(skillToKeepActive.NetworkId);
            }
        }

        public override void Execute()
        {
            // The skill is resolved here rather than taken from the field, because the base
            // ReadFromStream restores only the ids.
            skillToKeepActive = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<ActiveSkill>(NetworkIdList[0]) : null;
            if (skillToKeepActive != null)
            {
                skillToKeepActive.KeepActive(true);
            }
        }
    }
}
