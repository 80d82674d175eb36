/*
 * First melee strike of the Angel race; it uses the "SlashAMesh" slash effect and takes its name
 * parts from localized strike texts chosen at random.
 */
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.WeaponSkills
{
    public class AngelWeaponSkillA : MeeleSkill
    {        
        public AngelWeaponSkillA()
            : this(null)
        {
            SlashEffectMeshName = "SlashAMesh";
        }

        public AngelWeaponSkillA(BaseUnit setCaster)
            : base(BaseSkill.TrackingType.AngelWeaponA, "AngelWeaponSkillA", setCaster, UnitRace.Angel)
        {
            SlashEffectMeshName = "SlashAMesh";
        }

        public override string GetNamePrefix()
        {
            // Each call may pick a different random index, so repeated calls can return different
            // prefixes for the same skill.
            int index = RandomHelper.RandomInt(1, 5);

            return Delta.UserInterface.I18n.Localization.Get("skill_strike_prefix" + index, new string[0]);
        }

        public override string GetNameSuffix()
        {
            int index = RandomHelper.RandomInt(1, 5);

            return Delta.UserInterface.I18n.Localization.Get("skill_strike_suffix" + index, new string[0]);
        }
    }
}
