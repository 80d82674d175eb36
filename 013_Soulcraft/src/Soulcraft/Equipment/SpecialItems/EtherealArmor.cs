/*
 * Defines the ethereal armor as a fixed item in the armor slot: its constructor registers health,
 * magic resistance, armor and block buffs with constant BaseRandom values, sets the localized name
 * and material, and finishes with Setup(60). The override upgrades to the requested level before
 * assigning a gold price of 15000, a soul price of 20 and an upgrade price of 666.
 */
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;
using Soulcraft.Equipment;

namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealArmor : EtherealItem
    {
        public EtherealArmor() : base(EtherealType.EtherealArmor)
        {
            Type = EquipmentType.Armor;
            // Create all buffs of this artifact
            HealthIncreaseBuff healthIncreaseBuff = new HealthIncreaseBuff();
            healthIncreaseBuff.BaseRandom = 1.5375f;
            AddBuff(healthIncreaseBuff);

            MagicResistanceIncreaseBuff magicResistanceIncreaseBuff = new MagicResistanceIncreaseBuff();
            magicResistanceIncreaseBuff.BaseRandom = 1.495f;
            AddBuff(magicResistanceIncreaseBuff);

            ArmorIncreaseBuff armorIncreaseBuff = new ArmorIncreaseBuff();
            armorIncreaseBuff.BaseRandom = 1.495f;
            AddBuff(armorIncreaseBuff);

            BlockChanceIncreaseBuff blockChanceIncreaseBuff = new BlockChanceIncreaseBuff();
            blockChanceIncreaseBuff.BaseRandom = 1f;
            AddBuff(blockChanceIncreaseBuff);

            // Setup artifact data
            Name = Localization.Get("item_ethereal_armor");
            MaterialName = "ArmorEpic01";
            Setup(60);
        }

        // Creates this artifact
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            Upgrade(level);

            // Assigned after Upgrade so these constants are the final prices.
            goldPrice = 15000L;
            soulPrice = 20L;
            BaseUpgradePrice = 666L;
        }
    }
}
