/*
 * Buff for Angel, Human and Demon targets that adds its Modifier to the cooldown reduction in a
 * BuffProperties object. Here Modifier is written only by SetLevel, from the level, the Primary
 * flag and BaseRandom, and ApplyValues adds it unchanged. The prefix and suffix words come from
 * localized keys with a random number appended.
 */
using Soulcraft.Entities.Units;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class CooldownReductionBuff : BaseBuff
    {
        #region Constructors (2) 

        public CooldownReductionBuff() : this(null)
        {

        }

        public CooldownReductionBuff(BaseUnit setCaster)
            : base("Cooldown Reduction", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_cooldown";
            ShortName = "buff_cooldown_short";
            Description = "buff_cooldown_desc";
        }

        #endregion Constructors 

        #region Methods (4) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.CooldownReduction += Modifier;
        }

        public override void SetLevel(int level)
        {
            // Maps level 1 to 0 and level 60 to 1, so min and max blend linearly from the regular
            // bounds to the gold bounds. Levels past 60 are not clamped and extrapolate; for
            // example, level 119 gives unitLevel 2 and min 2·5 − 1 = 9.
            float unitLevel = (float)(level - 1) / 59f;

            float regularMin = 1f;
            float regularMax = 10f;
            float goldMin = 5f;
            float goldMax= 50f;

            float min = ((1 - unitLevel) * regularMin) + (unitLevel * goldMin);
            float max = ((1 - unitLevel) * regularMax) + (unitLevel * goldMax);

            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            // BaseRandom 0 yields min and BaseRandom 1 yields max. For example, level 1 with
            // Primary and BaseRandom 0.5 gives min 2 and max 20, so Modifier is 11.
            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            // Each call draws a new number, so repeated calls can return different localized
            // words.
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_cooldownreduction_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_cooldownreduction_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
