/*
 * Buff that adds its Modifier to weapon damage in BuffProperties. The Modifier is rolled from
 * level-scaled bounds.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class WeaponDamageBuff : BaseBuff
    {
        public WeaponDamageBuff() : this(null) { }
        public WeaponDamageBuff(BaseUnit setCaster) : base("Weapon Damage", setCaster, TargetType.SpellOnly)
        {
            Name = "buff_weapondamage";
            ShortName = "buff_weapondamage_short";
            Description = "buff_weapondamage_desc";
        }

        public override void ApplyValues(BuffProperties properties)
        {
            properties.WeaponDamage += Modifier;
        }

        public override void SetLevel(int level)
        {
            float minLow = 6.0f;
            float maxLow = 12.0f;

            // UnitHelper.GetValueForLevel scales both base bounds for the level. BaseRandom then
            // picks between them, and Primary does not double them here.
            minLow = UnitHelper.GetValueForLevel(minLow, level, false);
            maxLow = UnitHelper.GetValueForLevel(maxLow, level, false);

            Modifier = (BaseRandom * (maxLow - minLow)) + minLow;
        }
    }
}
