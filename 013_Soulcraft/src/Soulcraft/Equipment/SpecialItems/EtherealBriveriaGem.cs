using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;

namespace Soulcraft.Equipment.SpecialItems
{
    public class EtherealBriveriaGem : EtherealGem
    {
        /// <summary>
        /// A gem with fixed buffs at level 5 that costs nothing.
        /// </summary>
        public EtherealBriveriaGem() : base()
        {
            // Create all buffs of this artifact
            HealthIncreaseBuff b1 = new HealthIncreaseBuff();
            b1.BaseRandom = 0.11205f;
            AddBuff(b1);

            EnergyIncreaseBuff b3 = new EnergyIncreaseBuff();
            b3.BaseRandom = 0.15641f;
            AddBuff(b3);

            SlowChanceIncreaseBuff b11 = new SlowChanceIncreaseBuff();
            b11.BaseRandom = 0.66658f;
            AddBuff(b11);

            CriticalDamageIncreaseBuff b13 = new CriticalDamageIncreaseBuff();
            b13.BaseRandom = 0.66658f;
            AddBuff(b13);

            // Setup artifact data
            Name = "FREE BRIVERIA GEM";
            MaterialName = "GemSuper01";
            // Setup must come after AddBuff so that Upgrade acts on these buffs.
            Setup(5);
        }

        // Creates this artifact
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            Upgrade(level);

            // Zero gold and soul price make this gem free.
            goldPrice = 0;
            soulPrice = 0;
            BaseUpgradePrice = 666L;
        }
    }
}
