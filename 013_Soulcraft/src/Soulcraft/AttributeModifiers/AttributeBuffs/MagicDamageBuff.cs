/*
 * Spell-only buff that adds its Modifier to the magic damage in a BuffProperties object. SetLevel
 * scales fixed base bounds with UnitHelper.GetValueForLevel and interpolates between them with
 * BaseRandom. Name parts fall back to the base class.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class MagicDamageBuff : BaseBuff
    {
        #region Constructors (2) 

        public MagicDamageBuff() : this(null)
        {

        }

        public MagicDamageBuff(BaseUnit setCaster)
            : base("Magic Damage", setCaster, TargetType.SpellOnly)
        {
            Name = "buff_magicdamage";
            ShortName = "buff_magicdamage_short";
            Description = "buff_magicdamage_desc";
        }

        #endregion Constructors 

        #region Methods (2) 

        public override void ApplyValues(BuffProperties properties)
        {
            properties.MagicDamage += Modifier;
        }

        public override void SetLevel(int level)
        {
            float min = 6f;
            float max = 12f;

            // Primary is not consulted here, so the range is the same whether or not the buff is
            // primary.
            min = UnitHelper.GetValueForLevel(min, level, false, false);
            max = UnitHelper.GetValueForLevel(max, level, false, false);

            // BaseRandom 0 gives the scaled min and 1 gives the scaled max. For example, with
            // bounds of 6 and 12, BaseRandom 0.5 gives 9.
            Modifier = BaseRandom * (max - min) + min;
        }

        #endregion Methods 
    }
}
