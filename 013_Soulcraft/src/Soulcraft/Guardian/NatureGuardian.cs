/*
 * Defines the nature guardian. It passes the Nature spirit type to the base constructor, sets a
 * green border color, and registers its four nature skills. It keeps the base gold price of 840,
 * and the parameterless constructor leaves the parent unit null until SetParentUnit is called.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.WeaponSkills;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.MovementSkills;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.MagicSkills;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.ArmorSkills;

namespace Soulcraft.Guardian
{
    public class NatureGuardian : GuardianSpirit
    {
        public NatureGuardian():this(null)
        {
        }

        public NatureGuardian(BaseUnit parentUnit) : base(parentUnit, SpiritType.Nature)
        {
            BorderEffectColor = new Color(0.3f, 1.0f, 0.3f);

            // The order of registration here sets the order of the skills in the skill system.
            SkillSystem.AddSkill(new KillerbeesSkill(this));
            SkillSystem.AddSkill(new HealthyFruitTreeSkill(this));
            SkillSystem.AddSkill(new PoisonIvySkill(this));
            SkillSystem.AddSkill(new CrowSwarmSkill(this));
        }        
    }
}
