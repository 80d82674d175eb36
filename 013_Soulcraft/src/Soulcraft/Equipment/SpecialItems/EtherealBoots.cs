/*
 * Defines the ethereal boots for the boots slot, carrying movement speed, critical chance, stun
 * chance and slow chance buffs whose BaseRandom values are constants. Construction ends with
 * Setup(60), which upgrades to level 60 and then sets the prices to 7500 gold, 20 souls and an
 * upgrade price of 666, without running the EtherealItem setup.
 */
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;

namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealBoots : EtherealItem
    {
        public EtherealBoots() : base(EtherealType.EtherealBoots)
        {
            Type = EquipmentType.Boots;

            // Create all buffs of this artifact
            MoveSpeedIncreaseBuff moveSpeedIncreaseBuff = new MoveSpeedIncreaseBuff();
            moveSpeedIncreaseBuff.BaseRandom = 1.333f;
            AddBuff(moveSpeedIncreaseBuff);

            CriticalChanceIncreaseBuff criticalChanceIncreaseBuff = new CriticalChanceIncreaseBuff();
            criticalChanceIncreaseBuff.BaseRandom = 1.870f;
            AddBuff(criticalChanceIncreaseBuff);

            StunChanceIncreaseBuff stunChanceIncreaseBuff = new StunChanceIncreaseBuff();
            stunChanceIncreaseBuff.BaseRandom = 1.000f;
            AddBuff(stunChanceIncreaseBuff);

            SlowChanceIncreaseBuff slowChanceIncreaseBuff = new SlowChanceIncreaseBuff();
            slowChanceIncreaseBuff.BaseRandom = 3.175f;
            AddBuff(slowChanceIncreaseBuff);

            // Setup artifact data
            Name = Localization.Get("item_ethereal_boots");
            MaterialName = "BootsEpic01";
            // Called last, after the buffs exist, so each new instance leaves the constructor
            // already upgraded and priced.
            Setup(60);
        }

        // Creates this artifact
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            Upgrade(level);

            goldPrice = 7500L;
            soulPrice = 20L;
            BaseUpgradePrice = 666L;
        }
    }
}
