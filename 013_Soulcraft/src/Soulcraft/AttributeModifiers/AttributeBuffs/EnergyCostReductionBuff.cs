/*
 * Spell-only buff that adds its Modifier to the energy cost reduction in a BuffProperties object.
 * SetLevel derives Modifier from level, the Primary flag and BaseRandom using the same blend of
 * regular and gold bounds as the cooldown reduction buff. The name parts are localized keys with a
 * random number appended.
 */
using Soulcraft.Entities.Units;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class EnergyCostReductionBuff : BaseBuff
    {
        #region Constructors (2) 

        public EnergyCostReductionBuff() : this(null)
        {

        }

        public EnergyCostReductionBuff(BaseUnit setCaster)
            : base("Energy cost Reduction", setCaster, TargetType.SpellOnly)
        {
            Name = "buff_manacost";
            ShortName = "buff_manacost_short";
            Description = "buff_manacost_desc";
        }

        #endregion Constructors 

        #region Methods (4) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.EnergyCostReduction += Modifier;
        }

        public override void SetLevel(int level)
        {
            // Level 1 maps to 0 and level 60 to 1. Values outside that range are not clamped, so
            // min and max extrapolate past the regular or gold bounds.
            float unitLevel = (float)(level - 1) / 59f;

            float regularMin = 1f;
            float regularMax = 10f;
            float goldMin = 5f;
            float goldMax = 50f;

            float min = ((1 - unitLevel) * regularMin) + (unitLevel * goldMin);
            float max = ((1 - unitLevel) * regularMax) + (unitLevel * goldMax);

            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            // For example, level 60 without Primary gives min 5 and max 50, and BaseRandom 0.2
            // then yields 5 + 0.2·45 = 14.
            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            // The number is drawn on every call, so the prefix and suffix can differ each time a
            // name is built.
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_manacostreduction_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_manacostreduction_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
