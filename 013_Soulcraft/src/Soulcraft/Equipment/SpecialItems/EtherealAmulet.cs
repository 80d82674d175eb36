/*
 * Builds the fixed ethereal amulet: the constructor adds four buffs, each with a constant
 * BaseRandom, sets the localized name and material, then calls Setup at level 60. Setup upgrades
 * the item to that level and then writes constant gold, soul and upgrade prices, replacing rather
 * than calling the EtherealItem setup.
 */
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;

namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealAmulet : EtherealItem
    {
        public EtherealAmulet() : base(EtherealType.EtherealAmulet)
        {
            Type = EquipmentType.Amulet;

            // Create all buffs of this artifact
            MagicDamageBuff magicDamageBuff = new MagicDamageBuff();
            magicDamageBuff.BaseRandom = 1.027f;
            AddBuff(magicDamageBuff);

            ExtraDamageBuff extraDamageBuff = new ExtraDamageBuff();
            extraDamageBuff.BaseRandom = 1.280f;
            AddBuff(extraDamageBuff);

            CooldownReductionBuff cooldownReductionBuff = new CooldownReductionBuff();
            cooldownReductionBuff.BaseRandom = 2.115f;
            AddBuff(cooldownReductionBuff);

            EnergyRegenerationBuff energyRegenerationBuff = new EnergyRegenerationBuff();
            energyRegenerationBuff.BaseRandom = 0.970f;
            AddBuff(energyRegenerationBuff);

            // Setup artifact data
            Name = Localization.Get("item_ethereal_amulet");
            MaterialName = "AmuletEpic01";
            // Runs last so the buffs, name and material already exist when Upgrade is applied.
            Setup(60);
        }

        // Creates this artifact
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            Upgrade(level);

            goldPrice = 20000L;
            soulPrice = 20L;
            BaseUpgradePrice = 666L;
        }
    }
}
