/*
 * Defines the fire guardian. It passes the Fire spirit type to the base constructor, sets an
 * orange-red border color, and registers its four fire skills with the inherited skill system. The
 * parameterless constructor leaves the parent unit null, so a parent can be attached later with
 * SetParentUnit.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.Skills;
using Soulcraft.Engine;
using Soulcraft.Effects;
using Soulcraft.Entities.Units;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.WeaponSkills;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.MovementSkills;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.MagicSkills;
using Soulcraft.Skills.ActiveSkills.GuardianSkills.ArmorSkills;

namespace Soulcraft.Guardian
{
    public class FireGuardian : GuardianSpirit
    {
        public FireGuardian():this(null)
        {
        }

        public FireGuardian(BaseUnit parentUnit) : base(parentUnit, SpiritType.Fire)
        {
            BorderEffectColor = new Color(0.63f, 0.2f, 0.0f);

            // The order of registration here sets the order of the skills in the skill system.
            SkillSystem.AddSkill(new FireDropSkill(this));
            SkillSystem.AddSkill(new LavaPoolSkill(this));
            SkillSystem.AddSkill(new VolcanoGraveSkill(this));
            SkillSystem.AddSkill(new RingOfFireSkill(this));
        }            
    }
}
