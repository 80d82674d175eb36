/*
 * Sets up a melee strike that uses the SlashFMesh slash mesh and the AngelWeaponF tracking type.
 * Its name parts come from localized strike keys with a random number appended, and all other
 * behaviour comes from MeeleSkill.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class BossEarthquakeSkill : MeeleSkill
    {
        public BossEarthquakeSkill()
            : this(null)
        {
            // The chained constructor has already set this value, so it is assigned twice on this
            // path.
            SlashEffectMeshName = "SlashFMesh";            
        }

        public BossEarthquakeSkill(BaseUnit setCaster)
            : base(TrackingType.AngelWeaponF, "AngelWeaponSkillF", setCaster, UnitRace.None)
        {
            SlashEffectMeshName = "SlashFMesh";            
        }

        public override string GetNamePrefix()
        {
            int randomNum = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_strike_prefix" + randomNum.ToString());
        }

        public override string GetNameSuffix()
        {
            int randomNum = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_strike_suffix" + randomNum.ToString());
        }
    }
}
