/*
 * Defines the Sword of Souls, a fixed ethereal weapon with weapon damage, extra damage and two
 * critical buffs at constant BaseRandom values, plus its own mesh. The constructor calls
 * Setup(60), whose override upgrades the sword and sets prices of 30000 gold, 20 souls and 666 for
 * upgrades.
 */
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
            WeaponDamageBuff weaponDamageBuff = new WeaponDamageBuff();
            weaponDamageBuff.BaseRandom = 1.027f;
            AddBuff(weaponDamageBuff);

            ExtraDamageBuff extraDamageBuff = new ExtraDamageBuff();
            extraDamageBuff.BaseRandom = 1.280f;
            AddBuff(extraDamageBuff);

            CriticalDamageIncreaseBuff criticalDamageIncreaseBuff = new CriticalDamageIncreaseBuff();
            criticalDamageIncreaseBuff.BaseRandom = 1f;
            AddBuff(criticalDamageIncreaseBuff);

            CriticalChanceIncreaseBuff criticalChanceIncreaseBuff = new CriticalChanceIncreaseBuff();
            criticalChanceIncreaseBuff.BaseRandom = 1.87f;
            AddBuff(criticalChanceIncreaseBuff);

            // Setup artifact data
            Name = Localization.Get("item_ethereal_sword");
            MaterialName = "SwordEpic01";
            // Kept because this Setup does not call WeaponItem.Setup, which would otherwise
            // replace MeshName, Name and MaterialName with a randomly generated weapon.
            MeshName = "SuperEpicSword";
            Setup(60);
        }

        // Creates this artifact
        public override void Setup(int level, float qualityMultiplier = 1.0f)
        {
            Upgrade(level);

            goldPrice = 30000L;
            soulPrice = 20L;
            BaseUpgradePrice = 666L;
        }
    }
}
