/*
 * Creates a free secondary gem: EtherealGem supplies the slot type, and the constructor adds four
 * buffs with small constant BaseRandom values and a fixed, non-localized name, then calls
 * Setup(5). Setup upgrades to the given level and sets both gold and soul price to zero while
 * keeping the upgrade price of 666.
 */
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;

namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealBriveriaGem : EtherealGem
    {
        public EtherealBriveriaGem() : base()
        {
            // Create all buffs of this artifact
            HealthIncreaseBuff healthIncreaseBuff = new HealthIncreaseBuff();
            healthIncreaseBuff.BaseRandom = 0.11205f;
            AddBuff(healthIncreaseBuff);

            EnergyIncreaseBuff energyIncreaseBuff = new EnergyIncreaseBuff();
            energyIncreaseBuff.BaseRandom = 0.15641f;
            AddBuff(energyIncreaseBuff);

            SlowChanceIncreaseBuff slowChanceIncreaseBuff = new SlowChanceIncreaseBuff();
            slowChanceIncreaseBuff.BaseRandom = 0.66658f;
            AddBuff(slowChanceIncreaseBuff);

            CriticalDamageIncreaseBuff criticalDamageIncreaseBuff = new CriticalDamageIncreaseBuff();
            criticalDamageIncreaseBuff.BaseRandom = 0.66658f;
            AddBuff(criticalDamageIncreaseBuff);

            // Setup artifact data
            Name = "FREE BRIVERIA GEM";
            MaterialName = "GemSuper01";
            Setup(5);
        }

        // Creates this artifact
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            Upgrade(level);

            // Zero prices are set after Upgrade, so the gem stays free at any level passed to
            // Setup.
            goldPrice = 0;
            soulPrice = 0;
            BaseUpgradePrice = 666L;
        }
    }
}
