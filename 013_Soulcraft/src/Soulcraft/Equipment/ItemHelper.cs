namespace Soulcraft.Equipment
{
    using System;
    using System.Collections.Generic;
    using Delta.Utilities.Datatypes.AntiHack;
    using Soulcraft.AttributeModifiers;
    using Soulcraft.AttributeModifiers.AttributeBuffs;
    using Soulcraft.Entities.Units;
    using Soulcraft.Helpers;
    using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.ArmorSkills;
    using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills;
    using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MovementSkills;
    using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.WeaponSkills;

    /// <summary>
    /// Creates items and works out the prices of items, crafting and essences.
    /// </summary>
    public static class ItemHelper
    {
        #region Constants

        /// <summary>
        /// Gold one essence costs when it is bought instead of collected.
        /// </summary>
        public static readonly SecureLong EssenceCost = 1;

        /// <summary>
        /// The item slots an item can be created for.
        /// </summary>
        private static readonly EquipmentType[] ItemTypes =
        {
            EquipmentType.Weapon,
            EquipmentType.Amulet,
            EquipmentType.Boots,
            EquipmentType.Armor,
            EquipmentType.Helmet,
            EquipmentType.SecondaryGem,
        };

        /// <summary>
        /// Levels from which an item may hold a second, third and fourth buff.
        /// </summary>
        private static readonly int[] BuffSlotLevels = { 0, 5, 15, 30 };

        #endregion

        #region Fields

        private static float[][] itemQualityTable;

        #endregion

        #region Properties

        /// <summary>
        /// Highest buff strength (BaseRandom) per item level and buff slot; 0 where the slot is
        /// not open at that level yet. Later slots are a little weaker.
        /// </summary>
        public static float[][] ItemQualityTable
        {
            get
            {
                if (itemQualityTable == null)
                {
                    itemQualityTable = new float[Item.MaxItemLevel + 1][];
                    for (int level = 0; level <= Item.MaxItemLevel; level++)
                    {
                        itemQualityTable[level] = new float[BuffSlotLevels.Length];
                        for (int slot = 0; slot < BuffSlotLevels.Length; slot++)
                        {
                            itemQualityTable[level][slot] = level >= BuffSlotLevels[slot] ? 1.0f - 0.05f * slot : 0;
                        }
                    }
                }

                return itemQualityTable;
            }
        }

        #endregion

        #region Creation

        public static Item CreateItem(int itemLevel, int playerLevel, bool usePriceRandomizer)
        {
            return CreateItem(itemLevel, playerLevel, UnitRace.Angel, usePriceRandomizer);
        }

        /// <summary>
        /// Creates an item for a random slot.
        /// </summary>
        public static Item CreateItem(int itemLevel, int playerLevel, UnitRace race, bool usePriceRandomizer)
        {
            EquipmentType type = ItemTypes[RandomHelper.RandomInt(ItemTypes.Length)];
            return CreateItem(itemLevel, playerLevel, race, type, usePriceRandomizer, true);
        }

        public static Item CreateItem(int itemLevel, int playerLevel, UnitRace race, EquipmentType type)
        {
            return CreateItem(itemLevel, playerLevel, race, type, true, true);
        }

        public static Item CreateItem(int itemLevel, int playerLevel, UnitRace race, EquipmentType type, bool usePriceRandomizer)
        {
            return CreateItem(itemLevel, playerLevel, race, type, usePriceRandomizer, true);
        }

        /// <summary>
        /// Creates an item of the slot. With useLevelQuality an item above the player's level
        /// rolls a better quality less often. Potions and invalid slots give null.
        /// </summary>
        public static Item CreateItem(int itemLevel, int playerLevel, UnitRace race, EquipmentType type, bool usePriceRandomizer, bool useLevelQuality)
        {
            itemLevel = Math.Max(1, Math.Min(itemLevel, Item.MaxItemLevel));
            float qualityModifier = useLevelQuality ? 1.0f + 0.1f * Math.Max(0, itemLevel - playerLevel) : 1.0f;
            return CreateItem(type, usePriceRandomizer, itemLevel, race, qualityModifier);
        }

        /// <summary>
        /// Creates an item that rolls the best quality and keeps at most buffCount buffs.
        /// </summary>
        public static Item CreateMythicalItem(int level, UnitRace race, EquipmentType type, int buffCount)
        {
            Item item = CreateItem(type, true, Math.Max(1, Math.Min(level, Item.MaxItemLevel)), race, 0.0f);
            while (item != null && item.BuffList.Count > Math.Max(1, buffCount))
            {
                item.BuffList.RemoveAt(item.BuffList.Count - 1);
            }

            return item;
        }

        public static Item CreateMythicalItem(int level, UnitRace race, EquipmentType type)
        {
            return CreateMythicalItem(level, race, type, 3);
        }

        /// <summary>
        /// A level around the given one: one below, the same or one above.
        /// </summary>
        public static int RandomizeLevel(int level)
        {
            return Math.Max(1, Math.Min(level + RandomHelper.RandomInt(-1, 2), Item.MaxItemLevel));
        }

        /// <summary>
        /// Different random buffs for an item of the level, each at a strength its slot allows.
        /// </summary>
        public static IList<BaseBuff> GetRandomBuffs(int level, int count)
        {
            List<Func<BaseBuff>> pool = new List<Func<BaseBuff>>
            {
                () => new ExtraDamageBuff(),
                () => new HealthIncreaseBuff(),
                () => new EnergyIncreaseBuff(),
                () => new SlowChanceIncreaseBuff(),
                () => new CriticalDamageIncreaseBuff(),
                () => new ArmorIncreaseBuff(),
                () => new EnergyRegenerationBuff(),
                () => new StunChanceIncreaseBuff(),
                () => new CriticalChanceIncreaseBuff(),
                () => new MagicResistanceIncreaseBuff(),
                () => new CooldownReductionBuff(),
                () => new BlockChanceIncreaseBuff(),
            };

            level = Math.Max(0, Math.Min(level, Item.MaxItemLevel));
            List<BaseBuff> buffs = new List<BaseBuff>();
            for (int slot = 0; slot < count && pool.Count > 0; slot++)
            {
                int index = RandomHelper.RandomInt(pool.Count);
                BaseBuff buff = pool[index]();
                pool.RemoveAt(index);

                float maximum = ItemQualityTable[level][Math.Min(slot, BuffSlotLevels.Length - 1)];
                buff.BaseRandom = RandomHelper.RandomFloat(0.6f, maximum <= 0 ? 0.7f : maximum);
                buff.SetLevel(level);
                buffs.Add(buff);
            }

            return buffs;
        }

        /// <summary>
        /// Rolls the strength of every buff of the item anew between minimum and maximum.
        /// </summary>
        public static Item SetNewBuffValueWithinRange(Item item, float minimum, float maximum)
        {
            foreach (BaseBuff buff in item.BuffList)
            {
                buff.BaseRandom = RandomHelper.RandomFloat(minimum, maximum);
                buff.SetLevel(item.Level);
            }

            return item;
        }

        /// <summary>
        /// The skills of the race per item slot, indexed by EquipmentType.
        /// </summary>
        public static Type[][] GetSkillTypes(UnitRace race)
        {
            Type[][] skillTypes = new Type[(int)EquipmentType.Invalid + 1][];
            for (int i = 0; i < skillTypes.Length; i++)
            {
                skillTypes[i] = new Type[0];
            }

            if (race == UnitRace.Angel)
            {
                skillTypes[(int)EquipmentType.Weapon] = new[]
                {
                    typeof(AngelWeaponSkillA), typeof(AngelWeaponSkillB), typeof(AngelWeaponSkillC),
                    typeof(AngelWeaponSkillD), typeof(AngelWeaponSkillE), typeof(AngelWeaponSkillF),
                };
                skillTypes[(int)EquipmentType.Amulet] = new[]
                {
                    typeof(SwordOfDamoclesSkill), typeof(TripleKnifesSkill), typeof(LineOfFireSkill),
                    typeof(LanceOfSanctuarySkill), typeof(BouncingBladesSkill), typeof(RaptureSkill),
                };
                skillTypes[(int)EquipmentType.Boots] = new[]
                {
                    typeof(WhirlwindAttackSkill), typeof(DivineChargeSkill), typeof(ManaWispSkill),
                    typeof(FrostWispSkill), typeof(HolyWispSkill),
                };
                skillTypes[(int)EquipmentType.Armor] = new[]
                {
                    typeof(BlastSkill), typeof(StompSkill), typeof(LightningSkill),
                    typeof(HolyLightSkill), typeof(SacrificeSkill),
                };
            }

            return skillTypes;
        }

        private static Item CreateItem(EquipmentType type, bool usePriceRandomizer, int level, UnitRace race, float qualityModifier)
        {
            switch (type)
            {
                case EquipmentType.Weapon:
                    return new WeaponItem(usePriceRandomizer, level, race, qualityModifier);
                case EquipmentType.Amulet:
                    return new AmuletItem(usePriceRandomizer, level, race, qualityModifier);
                case EquipmentType.Boots:
                    return new BootsItem(usePriceRandomizer, level, race, qualityModifier);
                case EquipmentType.Armor:
                    return new ArmorItem(usePriceRandomizer, level, race, qualityModifier);
                case EquipmentType.Helmet:
                    return new HelmetItem(usePriceRandomizer, level, race, qualityModifier);
                case EquipmentType.SecondaryGem:
                    return new GemItem(usePriceRandomizer, level, race, qualityModifier);
                default:
                    return null;
            }
        }

        #endregion

        #region Rating

        /// <summary>
        /// True if the slot is empty or its item fell three or more levels behind the player.
        /// </summary>
        public static bool IsItemWeak(Item item, int playerLevel)
        {
            return item == null || item.Level <= playerLevel - 3;
        }

        /// <summary>
        /// True if the slot is empty or the shop offers a higher item for it.
        /// </summary>
        public static bool IsItemWeak(Item item, IList<Item> shopItems)
        {
            if (item == null)
            {
                return true;
            }

            if (shopItems != null)
            {
                foreach (Item shopItem in shopItems)
                {
                    if (shopItem != null && shopItem.Type == item.Type && shopItem.Level > item.Level)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Prices

        /// <summary>
        /// Souls for something of the level whose price at level 0 is basePrice; the price grows
        /// a little faster than the level.
        /// </summary>
        public static long GetItemSoulPrice(long basePrice, int level)
        {
            return (long)(basePrice * Math.Pow(Math.Max(level, 0) + 1, 1.5));
        }

        /// <summary>
        /// Gold for an item of the level; slotMultiplier weighs the slot. Never below 1.
        /// </summary>
        public static long GetItemGoldPrice(float slotMultiplier, int level)
        {
            return Math.Max(1, (long)(slotMultiplier * (2 + Math.Max(level, 0) * 0.5f)));
        }

        /// <summary>
        /// Essences that adding or raising a buff of the quality costs on an item of the level;
        /// an item above the player's level costs more.
        /// </summary>
        public static long GetCraftingBuffPrice(ItemQuality quality, int itemLevel, int playerLevel)
        {
            long price = GetItemSoulPrice(2 + (int)quality, itemLevel) / 4;
            price += price * Math.Max(0, itemLevel - playerLevel) / 10;
            return Math.Max(1, price);
        }

        /// <summary>
        /// The crafting price less the bought permanent discount: 10% a level, at most half.
        /// </summary>
        public static long GetCraftingBuffPrice(ItemQuality quality, int itemLevel, int playerLevel, bool usePermanentDiscount, int discountLevel)
        {
            long price = GetCraftingBuffPrice(quality, itemLevel, playerLevel);
            if (usePermanentDiscount)
            {
                price -= price * Math.Min(Math.Max(discountLevel, 0), 5) / 10;
            }

            return Math.Max(1, price);
        }

        /// <summary>
        /// Essences an essence booster of the quality costs at the player's level.
        /// </summary>
        public static long GetEssenceBoosterPrice(ItemQuality quality, int playerLevel)
        {
            return 3 * GetCraftingBuffPrice(quality, playerLevel, playerLevel);
        }

        #endregion
    }
}
