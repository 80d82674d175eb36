/*
 * Defines the light guardian. It passes the Light spirit type to the base constructor, sets a
 * yellow border color, registers its four light skills, and lowers the gold price from the base
 * 840 to 420. The parameterless constructor leaves the parent unit null until SetParentUnit is
 * called.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.WeaponSkills;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.MovementSkills;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.MagicSkills;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.ArmorSkills;
using Soulcraft.Helpers;

namespace Soulcraft.Guardian
{
    public class LightGuardian : GuardianSpirit
    {
        public LightGuardian():this(null)
        {
        }

        public LightGuardian(BaseUnit parentUnit) : base(parentUnit, SpiritType.Light)
        {
            BorderEffectColor = new Color(1.0f, 1.0f, 0.3f);

            SkillSystem.AddSkill(new LightRaySkill(this));
            SkillSystem.AddSkill(new LightBombSkill(this));
            SkillSystem.AddSkill(new LightBeamSkill(this));
            SkillSystem.AddSkill(new LaserBeamSkill(this));

            // Set after the base constructor, so this replaces its default price of 840.
            GoldPrice = 420;
        }
    }
}
