/*
 * A block chance bonus for the three races. SetLevel blends a regular range of 1 to 10 at level 1
 * into a gold range of 5 to 50 at level 60, doubles it for a primary buff and places Modifier
 * inside it with BaseRandom. ApplyValues then adds Modifier to BlockChance.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Delta.UserInterface.I18n;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    /// <summary>
    /// Block chance bonus for all three races.
    /// </summary>
    public class BlockChanceIncreaseBuff : BaseBuff
    {
        #region Constructors (2) 

        public BlockChanceIncreaseBuff() : this(null)
        {

        }

        public BlockChanceIncreaseBuff(BaseUnit setCaster)
            : base("Block Chance", setCaster, TargetType.Angel | TargetType.Human | TargetType.Demon)
        {
            Name = "buff_block";
            ShortName = "buff_block_short";
            Description = "buff_block_desc";
        }

        #endregion Constructors 

        #region Methods (4) 


        public override void ApplyValues(BuffProperties properties)
        {
            properties.BlockChance += Modifier;
        }

        public override void SetLevel(int level)
        {
            // Maps the level to a blend factor: level 1 gives 0 and level 60 gives 1. Higher
            // levels give more than 1 and extend the line past the gold values.
            float unitLevel = (float)(level - 1) / 59f;

            float regularMin = 1f;
            float regularMax = 10f;
            float goldMin = 5f;
            float goldMax = 50f;

            // Linear blend of the two ranges. At level 30 the factor is 29/59 ≈ 0.49, so min ≈
            // 0.51 * 1 + 0.49 * 5 ≈ 2.97 and max ≈ 0.51 * 10 + 0.49 * 50 ≈ 29.66.
            float min = ((1 - unitLevel) * regularMin) + (unitLevel * goldMin);
            float max = ((1 - unitLevel) * regularMax) + (unitLevel * goldMax);

            if (Primary)
            {
                min *= 2;
                max *= 2;
            }

            // A BaseRandom of 0 gives min and 1 gives max.
            Modifier = BaseRandom * (max - min) + min;
        }

        public override string GetNamePrefix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            // Appends a random number to the key to pick a localized prefix; the suffix below does
            // the same.
            return Localization.Get("buff_block_prefix" + nr.ToString());
        }

        public override string GetNameSuffix()
        {
            int nr = RandomHelper.RandomInt(1, 5);
            return Localization.Get("buff_block_suffix" + nr.ToString());
        }

        #endregion Methods 
    }
}
