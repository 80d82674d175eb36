/*
 * Builds the list of buffs that one essence booster grants, chosen by its EssenceType. Some buffs
 * scale with the player's current BuffProperties values, such as a quarter of weapon damage or a
 * fifth of armor, while others use fixed modifiers. In most types the first buff carries the
 * booster's effect name, while Earth passes its name to the shield buff's constructor instead. An
 * EssenceType with no case leaves the list empty.
 */
using System.Collections.Generic;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Delta.Utilities.Datatypes;
using MoveSpeedIncreaseBuff = Soulcraft.AttributeModifiers.AttributeBuffs.MoveSpeedIncreaseBuff;

namespace Soulcraft.Booster
{
    public class AppliedBooster
    {
        /// <summary>
        /// The setter is private, so the list is only assigned here, though callers can still
        /// change its contents.
        /// </summary>
        public List<BaseBuff> BuffList { get; private set; }

        /// <summary>
        /// playerBuffs is read once, so the scaled modifiers are fixed at construction and do not
        /// follow later changes to the player's values.
        /// </summary>
        public AppliedBooster(EssenceType type, BuffProperties playerBuffs)
        {
            BuffList = new List<BaseBuff>();
            
            // causes 25% weapon/magic damage
            // movement speed in Light
            // health regeneration in Light
            switch (type)
            {
                case EssenceType.Light:
                    {
                        // A scaled value: with WeaponDamage 80 the modifier is 20, and magic
                        // damage gets the same quarter of MagicDamage.
                        this.BuffList.Add(new WeaponDamageBuff() { Modifier = playerBuffs.WeaponDamage * 0.25f, EffectName = "BuffBoosterLight" });
                        this.BuffList.Add(new MagicDamageBuff() { Modifier = playerBuffs.MagicDamage * 0.25f});
                        this.BuffList.Add(new MoveSpeedIncreaseBuff() { Modifier = 15 });
                        this.BuffList.Add(new HealthRegenerationBuff() { Modifier = 0.05f });
                    } break;

                //5% lifesteal
                //critical chance in Fire
                //critical damage in Fire
                case EssenceType.Fire:
                    {
                        this.BuffList.Add(new LifeStealBuff() { Modifier = 0.05f, EffectName = "BuffBoosterFire" });
                        this.BuffList.Add(new CriticalChanceIncreaseBuff() { Modifier = 40 });
                        // Critical damage scales with the player's own value by a quarter, while
                        // lifesteal and critical chance use fixed modifiers.
                        this.BuffList.Add(new CriticalDamageIncreaseBuff() { Modifier = playerBuffs.CriticalDamage * 0.25f });
                    } break;

                //armor in Earth
                //magic resistance in Earth
                //health in Earth
                //crystal shield with 50% of maximum health
                case EssenceType.Earth:
                    {
                        // Earth scales armor, magic resistance and maximum health by a fifth, so
                        // with MaximumHealth 500 the health buff is 100.
                        this.BuffList.Add(new ArmorIncreaseBuff() { Modifier = playerBuffs.Armor * 0.2f });
                        this.BuffList.Add(new MagicResistanceIncreaseBuff() { Modifier = playerBuffs.MagicResistance * 0.2f });
                        this.BuffList.Add(new HealthIncreaseBuff() { Modifier = playerBuffs.MaximumHealth * 0.2f });
                        // The shield is set not to reactivate once broken and plays its deactivate
                        // sound; both colors are given as RGB integers.
                        this.BuffList.Add(new ShieldBuff(null, "BuffBoosterShield", "") { Modifier = 0.5f,  ShieldColor = Delta.Utilities.Datatypes.Color.FromIntRGB(0, 200, 55), ShieldReductionColor = Delta.Utilities.Datatypes.Color.FromIntRGB(20, 200, 50), IsReactivating = false, ShieldDeactivateSound = "CrystalArmorBreak" });
                    } break;

                    //Energy in Water
                    //energy refill in Water
                    //magic damage in Water
                    //cooldown in Water
                case EssenceType.Water:
                    {
                        // Maximum energy rises by a fifth of MaximumEnergy and the refill by a
                        // twentieth; with MaximumEnergy 200 that gives 40 and 10.
                        this.BuffList.Add(new EnergyIncreaseBuff() { Modifier = playerBuffs.MaximumEnergy * 0.2f, EffectName = "BuffBoosterWater" });
                        this.BuffList.Add(new EnergyRefillBuff() { Modifier = playerBuffs.MaximumEnergy * 0.05f });
                        this.BuffList.Add(new MagicDamageBuff() { Modifier = playerBuffs.MagicDamage * 0.25f });
                        this.BuffList.Add(new CooldownReductionBuff() { Modifier = 20 });
                    } break;

                    //movement speed in Air
                    //stun chance in Air
                    //block chance in Air
                case EssenceType.Air:
                    {
                        // Air uses only fixed modifiers, none taken from playerBuffs.
                        this.BuffList.Add(new StunChanceIncreaseBuff() { Modifier = 20, EffectName = "BuffBoosterAir" });
                        this.BuffList.Add(new BlockChanceIncreaseBuff() { Modifier = 30 });
                        this.BuffList.Add(new MoveSpeedIncreaseBuff() { Modifier = 25 });
                    } break;
            }
        }
    }
}
