/*
 * Base for active skills whose damage scales with the caster's weapon-damage buff multiplier; the
 * parameterless constructor builds a weapon skill with no caster and no race.
 */
using Soulcraft.Equipment;
using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.ActiveSkills
{
    public abstract class WeaponDamageSkill : ActiveSkill
    {
        #region Properties

        public override float Damage
        {
            // Example: BaseDamage 20 with a WeaponDamage multiplier of 1.25 gives 25.
            get { return BaseDamage * Caster.BuffProperties.WeaponDamage; }
        }

        #endregion

        #region Constructors

        public WeaponDamageSkill()
            : this(BaseSkill.TrackingType.Default, "", null, EquipmentType.Weapon, UnitRace.None)
        {
        }

        public WeaponDamageSkill(BaseSkill.TrackingType idType, string setName, ICaster setCaster, EquipmentType type, UnitRace playerType)
            : base(idType, setName, setCaster, type, playerType)
        {
        }
        #endregion

    }
}
