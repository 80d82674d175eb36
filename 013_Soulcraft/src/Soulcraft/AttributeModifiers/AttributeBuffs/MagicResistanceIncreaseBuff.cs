/*
 * Buff for Angel, Human and Demon targets that adds its Modifier to the magic resistance in a
 * BuffProperties object. It can be built with a caster alone or with a caster and a duration.
 * SetLevel scales base bounds through UnitHelper.GetValueForLevel, doubles them for Primary, and
 * interpolates with BaseRandom. The name parts use random localized keys.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Delta.Utilities.Helpers;
using Delta.UserInterface.I18n;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class MagicResistanceIncreaseBuff : BaseBuff
    {
        #region Constructors (3) 

        public MagicResistanceIncreaseBuff() : this(null)
        {

        }

        /// <summary>
        /// This constructor chains to the caster constructor first, so the duration assigned
        /// afterward overrides any Duration set there.
        /// </summary>
        public MagicResistanceIncreaseBuff(BaseUnit setCaster, float setDuration)
            : this(setCaster)
        {
            Duration = setDuration;
        }

        public MagicResistanceIncreaseBuff(BaseUnit setCaster)
            : base("Magic Resistance", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_magicresist";
            ShortName = "buff_magicresist_short";
            Description = "buff_magicresist_desc";
        }

        #endregion Constructors 

        #region Methods (4) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.MagicResistance += Modifier;
        }

        public override void SetLevel(int level)
        {
            float min = 1f;
            float max = 20f;

            // Both bounds go through the same level scaling, so their ratio depends only on how
            // GetValueForLevel treats the two inputs.
            min = UnitHelper.GetValueForLevel(min, level, false, false);
            max = UnitHelper.GetValueForLevel(max, level, false, false);

            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            // For example, if scaling left 1 and 20 and Primary is set, the bounds become 2 and
            // 40, and BaseRandom 0.25 gives 11.5.
            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            // A new random number is drawn per call, so the prefix can differ each time it is
            // requested.
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_magicresist_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_magicresist_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
