/*
 * Base for active skills whose damage scales with the caster's magic-damage buff multiplier; the
 * parameterless constructor builds an amulet skill with no caster and no race.
 */
using Soulcraft.Equipment;
using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.ActiveSkills
{
    public abstract class MagicDamageSkill : ActiveSkill
    {
        #region Properties

        public override float Damage
        {
            // Example: BaseDamage 40 with a MagicDamage multiplier of 1.5 gives 60.
            get { return BaseDamage * Caster.BuffProperties.MagicDamage; }
        }

        #endregion

        #region Constructors

        public MagicDamageSkill()
            : this(BaseSkill.TrackingType.Default, "", null, EquipmentType.Amulet, UnitRace.None)
        {
        }

        public MagicDamageSkill(BaseSkill.TrackingType idType, string setName, ICaster setCaster, EquipmentType type, UnitRace playerType)
            : base(idType, setName, setCaster, type, playerType)
        {
        }
        #endregion

    }
}
