/*
 * Spell-only buff that adds its Modifier to the movement speed in a BuffProperties object.
 * SetLevel blends small regular bounds with much larger gold bounds by level, doubles them for
 * Primary, and interpolates with BaseRandom. GetDisplayValue shows the result as a percentage, and
 * the empty name parts contribute no words to a generated name.
 */
using Soulcraft.Entities.Units;
using Delta.Utilities.Helpers;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class MoveSpeedIncreaseBuff : BaseBuff
    {
        #region Constructors (2) 

        public MoveSpeedIncreaseBuff() : this(null)
        {

        }

        public MoveSpeedIncreaseBuff(BaseUnit setCaster)
            : base("Move Speed Increase", setCaster, TargetType.SpellOnly)
        {
            Name = "buff_movespeedinc";
            ShortName = "buff_movespeedinc_short";
            Description = "buff_movespeedinc_desc";
        }

        #endregion Constructors 

        #region Methods (5) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.MovementSpeed += Modifier;
        }

        public override string GetDisplayValue(float modifier)
        {
            // Values of 30 and above are rounded to whole percentages, so 45.5 gives "46 %" or "45
            // %" depending on MathHelper.Round. Values below 30 keep one decimal, so 0.75 gives
            // "0.8 %" or "0.7 %" depending on float rounding.
            if (modifier >= 30)
                return ((long)MathHelper.Round(modifier)).ToString() + " %";
            else
                return modifier.ToString("0.#") + " %";
        }

        public override void SetLevel(int level)
        {
            // Level 1 gives bounds 0.5 to 1 and level 60 gives 30 to 60. At level 30, unitLevel is
            // about 0.49, so min is about 15 and max about 30. Levels past 60 extrapolate further.
            float unitLevel = (float)(level - 1) / 59f;

            float regularMin = 0.5f;
            float regularMax = 1f;
            float goldMin = 30f;
            float goldMax = 60f;

            float min = ((1 - unitLevel) * regularMin) + (unitLevel * goldMin);
            float max = ((1 - unitLevel) * regularMax) + (unitLevel * goldMax);

            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            // For example, level 60 with Primary gives min 60 and max 120, and BaseRandom 0.5
            // yields 90.
            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            // Both name parts are empty strings, so this buff adds no words to a generated name.
            return "";
        }

        public override string GetNameSuffix()
        {
            return "";
        }

        #endregion Methods 
    }
}
