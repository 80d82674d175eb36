using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.UserInterface.I18n;

namespace Soulcraft.Equipment.SpecialItems
{
    public class SwordOfSouls : EtherealWeapon
    {
        public SwordOfSouls() : base(EtherealType.SwordOfSouls)
        {
            Type = EquipmentType.Weapon;

            // Create all buffs of this artifact
            WeaponDamageBuff b5 = new WeaponDamageBuff();
            b5.BaseRandom = 1.027f;
            AddBuff(b5);

            ExtraDamageBuff b6 = new ExtraDamageBuff();
            b6.BaseRandom = 1.280f;
            AddBuff(b6);

            CriticalDamageIncreaseBuff b13 = new CriticalDamageIncreaseBuff();
            b13.BaseRandom = 1f;
            AddBuff(b13);

            CriticalChanceIncreaseBuff b12 = new CriticalChanceIncreaseBuff();
            b12.BaseRandom = 1.87f;
            AddBuff(b12);

            // Setup artifact data
            Name = Localization.Get("item_ethereal_sword");
            MaterialName = "SwordEpic01";
            // This fixed mesh name is kept because Setup below does not call the weapon mesh roll.
            MeshName = "SuperEpicSword";
            Setup(60);
        }

        // Creates this artifact
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            // Upgrade must come after the buffs are added, and prices after Upgrade.
            Upgrade(level);

            goldPrice = 30000L;
            soulPrice = 20L;
            BaseUpgradePrice = 666L;
        }
    }
}
