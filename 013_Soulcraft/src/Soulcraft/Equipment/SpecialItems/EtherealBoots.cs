using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;

namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealBoots : EtherealItem
    {
        /// <summary>
        /// Boots with four fixed buffs, set to level 60.
        /// </summary>
        public EtherealBoots() : base(EtherealType.EtherealBoots)
        {
            Type = EquipmentType.Boots;

            // Create all buffs of this artifact
            MoveSpeedIncreaseBuff b2 = new MoveSpeedIncreaseBuff();
            b2.BaseRandom = 1.333f;
            AddBuff(b2);

            CriticalChanceIncreaseBuff b12 = new CriticalChanceIncreaseBuff();
            b12.BaseRandom = 1.870f;
            AddBuff(b12);

            StunChanceIncreaseBuff b14 = new StunChanceIncreaseBuff();
            b14.BaseRandom = 1.000f;
            AddBuff(b14);

            SlowChanceIncreaseBuff b15 = new SlowChanceIncreaseBuff();
            b15.BaseRandom = 3.175f;
            AddBuff(b15);

            // Setup artifact data
            Name = Localization.Get("item_ethereal_boots");
            MaterialName = "BootsEpic01";
            Setup(60);
        }

        // Creates this artifact
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            // The fixed prices must follow Upgrade so they are not replaced.
            Upgrade(level);

            goldPrice = 7500L;
            soulPrice = 20L;
            BaseUpgradePrice = 666L;
        }
    }
}
