using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;
using Soulcraft.Equipment;

namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealArmor : EtherealItem
    {
        /// <summary>
        /// Armor with four fixed buffs, set to level 60 once they are added.
        /// </summary>
        public EtherealArmor() : base(EtherealType.EtherealArmor)
        {
            Type = EquipmentType.Armor;
            // Create all buffs of this artifact
            HealthIncreaseBuff b1 = new HealthIncreaseBuff();
            b1.BaseRandom = 1.5375f;
            AddBuff(b1);

            MagicResistanceIncreaseBuff b4 = new MagicResistanceIncreaseBuff();
            b4.BaseRandom = 1.495f;
            AddBuff(b4);

            ArmorIncreaseBuff b7 = new ArmorIncreaseBuff();
            b7.BaseRandom = 1.495f;
            AddBuff(b7);

            BlockChanceIncreaseBuff b9 = new BlockChanceIncreaseBuff();
            b9.BaseRandom = 1f;
            AddBuff(b9);

            // Setup artifact data
            Name = Localization.Get("item_ethereal_armor");
            MaterialName = "ArmorEpic01";
            Setup(60);
        }

        // Creates this artifact
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            // The fixed prices come after Upgrade so they are the final values.
            Upgrade(level);

            goldPrice = 15000L;
            soulPrice = 20L;
            BaseUpgradePrice = 666L;
        }
    }
}
