/*
 * Models a piece of equipment that rolls a random quality, price, material and set of buffs, can
 * be raised in level, and saves itself to XML and binary streams. Setup drives creation: after the
 * base setup, SetupQuality picks a tier, the tier sets how many buffs to roll (limited by
 * ItemHelper.ItemQualityTable for the level), and SetupBuffs draws them, adds a name prefix or
 * suffix and calls Upgrade to push the item level into every buff. BuffList is the central state:
 * its count scales prices in UpdatePrices and sets quality in AddBuff. Each buff's level must be
 * synced again after loading, which LoadFromXml and LoadResources do. CreateBuffByEssenceType can
 * add buffs later, up to four.
 */
namespace Soulcraft.Equipment
{
    using Delta.Utilities.Xml;
    using Soulcraft.AttributeModifiers;
    using Soulcraft.AttributeModifiers.AttributeBuffs;
    using Delta.Utilities.Datatypes.AntiHack;
    using Soulcraft.Entities.Environment.LifeTimeEntities;
    using Soulcraft.Entities.Units;
    using Soulcraft.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Delta.Utilities.Helpers;
    using Soulcraft.Multiplayer;
    using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

    public class Item : BaseItem
    {
        public const string ItemFileKeyword = "ItemFile";

        private const string PlayerTypeProperty = "PlayerType";
        private const string UpgradePriceProperty = "UpgradePrice";
        private const string BuffListProperty = "BuffList";
        private const string TimeOfPurchaseProperty = "TimeOfPurchase";

        /// <summary>
        /// Sets the ±10% spread applied to BaseUpgradePrice in Setup, and is reused as a range
        /// bound in ConvertToVersion76Buffs.
        /// </summary>
        public const float UpgradeIncreaser = 0.1f;

        public const int MaxItemLevel = 70;

        public static readonly float SellPercentage = 0.3f;

        public UnitRace PlayerType { get; set; }

        /// <summary>
        /// Position matters: SetupBuffs caps the buff at index i by ItemQualityTable[Level][i], and
        /// CreateBuffByEssenceType uses the current count as the column for the new buff.
        /// </summary>
        public IList<BaseBuff> BuffList;

        public long BaseUpgradePrice { get; protected set; }

        public bool IsNewItem = false;

        private DateTime timeOfPurchase = new DateTime();

        /// <summary>
        /// The setter also recomputes durationOfBlock as Level squared (level 5 gives 25), so Level
        /// should already hold its final value when this is assigned.
        /// </summary>
        public DateTime TimeOfPurchase
        {
            get { return timeOfPurchase; }
            set
            {
                timeOfPurchase = value;
                durationOfBlock = new SecureLong(Level * Level);
            }
        }

        public bool PendingPurchase => GetRemainingBlockTime() > 0;

        protected ItemQuality quality;

        private SecureLong durationOfBlock;
        /// <summary>
        /// Set once by the constructor and passed to GetItemBasePrice during Setup.
        /// </summary>
        private bool usePriceRandomizer;

        #region creation
        /// <summary>
        /// The parameterless constructor turns the price randomizer on.
        /// </summary>
        public Item()
            : this(true)
        {
        }

        public Item(bool setUsePriceRandomizer)
        {
            BuffList = new List<BaseBuff>();
            BaseUpgradePrice = 0;
            IsNewItem = false;
            usePriceRandomizer = setUsePriceRandomizer;
        }

        public override void Setup(int level, float qualityMultiplier = 1)
        {
            base.Setup(level, qualityMultiplier);

            SetupQuality(qualityMultiplier);

            // Tier to buff count: Common 1, Rare 2, Epic 3, Legendary 4; any other value keeps 1.
            int buffCount = 1;
            switch (quality)
            {
                case ItemQuality.Common:
                    buffCount = 1;
                    break;
                case ItemQuality.Rare:
                    buffCount = 2;
                    break;
                case ItemQuality.Epic:
                    buffCount = 3;
                    break;
                case ItemQuality.Legendary:
                    buffCount = 4;
                    break;
            }

            BaseSoulPrice = GetItemBasePrice(usePriceRandomizer);

            // Example: GoldPrice 1000 with a roll of 0.05 gives 1050; the result always lies
            // between 90% and 110% of GoldPrice as it stands after base.Setup.
            BaseUpgradePrice = (long)(GoldPrice * (1 + RandomHelper.RandomFloat(-UpgradeIncreaser, UpgradeIncreaser)));

            Name = GetItemName();

            // The roll becomes a two-digit suffix, so 3 gives the type name followed by "03";
            // secondary gems use "Gem" in place of the type name.
            var materialRand = RandomHelper.RandomInt(1, 6);
            MaterialName = Type.ToString() + materialRand.ToString("00");
            if (Type == EquipmentType.SecondaryGem)
                MaterialName = "Gem" + materialRand.ToString("00");

            // Drops buffs while the table entry for this level and slot is zero or less, so a
            // Legendary roll at a level whose fourth column is 0 ends up with fewer buffs. The
            // level must be a valid row of the table.
            while (ItemHelper.ItemQualityTable[level][buffCount - 1] <= 0)
                buffCount--;

            SetupBuffs(buffCount);
        }

        /// <summary>
        /// Appends to BuffList rather than replacing it, and reads BuffList[0], so it expects the
        /// draw to produce at least one buff.
        /// </summary>
        public virtual void SetupBuffs(int buffCount)
        {
            IList<BaseBuff> localBuffs = ItemHelper.GetRandomBuffs(Level, buffCount);
            
            for (int i = 0; i < localBuffs.Count; i++)
                BuffList.Add(localBuffs[i]);

            // When the roll is 0 a buff prefix is put before the name; otherwise a suffix is added
            // after it. If the first buff has an empty prefix or suffix, the second buff's is
            // used. With a single such buff, the name stays as it is.
            var nameOffset = RandomHelper.RandomInt(0, 2);
            if (nameOffset == 0)
            {
                // use prefix
                if (BuffList[0].GetNamePrefix() == "")
                {
                    if (BuffList.Count > 1)
                        Name = BuffList[1].GetNamePrefix() + " " + Name;
                }
                else
                    Name = BuffList[0].GetNamePrefix() + " " + Name;
            }
            else
            {
                // use suffix
                if (BuffList[0].GetNameSuffix() == "")
                {
                    if (BuffList.Count > 1)
                        Name = Name + " " + BuffList[1].GetNameSuffix();
                }
                else
                    Name = Name + " " + BuffList[0].GetNameSuffix();
            }
            

            // Caps each buff's roll at its slot's table value; for example, 0.9 against an entry
            // of 0.75 becomes 0.75.
            for (int i = 0; i < BuffList.Count; i++)
                BuffList[i].BaseRandom = Delta.Utilities.Helpers.MathHelper.Min(BuffList[i].BaseRandom, ItemHelper.ItemQualityTable[Level][i]);

            
            // Resets Level to 0 and raises it back by the saved amount, so Level ends unchanged
            // while every buff goes through SetLevel. An item of level 0 skips this, because
            // Upgrade ignores non-positive steps.
            int levelBackup = Level;
            Level = 0;
            Upgrade(levelBackup); // update the Buff Level
        }

        /// <summary>
        /// More buffs raise both prices: 1, 2, 3 and 4 buffs scale by 1.0, 1.1, 1.2 and 1.3. An
        /// empty or null list, or any other count, keeps 1.0. For example, a soul price of 200 with
        /// three buffs becomes 240.
        /// </summary>
        protected override void UpdatePrices()
        {
            float qualityModifier = 1f;
            if (BuffList != null)
            {
                switch (BuffList.Count)
                {
                    case 1:
                        qualityModifier = 1f;
                        break;
                    case 2:
                        qualityModifier = 1.1f;
                        break;
                    case 3:
                        qualityModifier = 1.2f;
                        break;
                    case 4:
                        qualityModifier = 1.3f;
                        break;
                }
            }


            soulPrice = (long)(ItemHelper.GetItemSoulPrice(BaseSoulPrice, Level) * qualityModifier);
            goldPrice = (long)(ItemHelper.GetItemGoldPrice(slotGoldMultiplier, Level) * qualityModifier);
        }

        /// <summary>
        /// The random roll is multiplied by qualityMultiplier and compared with rising thresholds:
        /// below 0.02 Legendary, below 0.075 Epic, below 0.2 Rare, otherwise Common. A multiplier
        /// under 1 therefore favours better tiers: a roll of 0.05 is Epic at multiplier 1, but
        /// Legendary at 0.3 (0.015).
        /// </summary>
        public virtual void SetupQuality(float qualityMultiplier = 1.0f)
        {
            float qualityRand = RandomHelper.RandomFloat() * qualityMultiplier;

            quality = ItemQuality.Common;

            if (qualityRand < 0.02f)
            {
                quality = ItemQuality.Legendary;
                return;
            }

            if (qualityRand < 0.075f)
            {
                quality = ItemQuality.Epic;
                return;
            }

            if (qualityRand < 0.2f)
            {
                quality = ItemQuality.Rare;
                return;
            }

        }
        #endregion

        /// <summary>
        /// Zero or negative steps are ignored; otherwise the new Level is pushed into every buff so
        /// their values follow the item level.
        /// </summary>
        public void Upgrade(int raiseLevel)
        {
            if (raiseLevel <= 0)
                return;

            Level += raiseLevel;
            foreach (BaseBuff buff in BuffList)
            {
                buff.SetLevel(Level);
            }
        }

        /// <summary>
        /// Rejects a fifth buff. Quality is then derived from the buff count rather than rolled, so
        /// adding a second buff to a Common item makes it Rare.
        /// </summary>
        public bool AddBuff(BaseBuff buff)
        {
            if (BuffList.Count >= 4)
                return false;

            BuffList.Add(buff);
            switch (BuffList.Count)
            {
                case 1: quality = ItemQuality.Common; break;
                case 2: quality = ItemQuality.Rare; break;
                case 3: quality = ItemQuality.Epic; break;
                case 4: quality = ItemQuality.Legendary; break;
            }

            return true;
        }

        /// <summary>
        /// The soul price the item would have at the next level.
        /// </summary>
        public long GetUpgradePrice()
        {
            return ItemHelper.GetItemSoulPrice(BaseSoulPrice, Level + 1);
        }

        /// <summary>
        /// Worked cases. Level 10 with player level 10: usedLevel 2 and step 2, so the price is
        /// GoldPrice. Level 5 with player 10: 1 over 7, about GoldPrice/7. Level 12 with player 10:
        /// 4 over 4, so GoldPrice. The result is never below 1.
        /// </summary>
        public long GetUpgradePrice(int playerLevel)
        {
            int usedLevel = 1 + Math.Max(Level + 1 - playerLevel, 0);
            int upgradeStepSize = 2 + Math.Abs(playerLevel - Level); // higher difference => higher increase
            long modifiedPrice = (long)(GoldPrice * ((float)usedLevel / (float)upgradeStepSize));
            
            return Math.Max(modifiedPrice, 1);
        }

        /// <summary>
        /// Returns null, and adds nothing, when four buffs already exist or when the group roll and
        /// essence type match none of the listed pairs. The roll picks the group and the essence
        /// picks the buff within it.
        /// </summary>
        public BaseBuff CreateBuffByEssenceType(EssenceType essenceType, bool addToBuffList)
        {
            BaseBuff localBuff = null;
            var currentBuffCount = BuffList.Count;

            if (currentBuffCount > 3)
                return localBuff;

            int buffType = RandomHelper.RandomInt(1, 4);

            switch (buffType)
            {
                case 1: // ExtraDamage, HealthIncrease, EnergyIncrease, SlowChanceIncrease

                    switch (essenceType)
                    {
                        case EssenceType.Fire:
                            localBuff = new ExtraDamageBuff();
                            break;

                        case EssenceType.Earth:
                            localBuff = new HealthIncreaseBuff();
                            break;

                        case EssenceType.Water:
                            localBuff = new EnergyIncreaseBuff();
                            break;

                        case EssenceType.Air:
                            localBuff = new SlowChanceIncreaseBuff();
                            break;
                    }

                    break;


                case 2: // CriticalDamageIncrease, ArmorIncrease, EnergyRegenerationBuff, StunChanceIncrease

                    switch (essenceType)
                    {
                        case EssenceType.Fire:
                            localBuff = new CriticalDamageIncreaseBuff();
                            break;

                        case EssenceType.Earth:
                            localBuff = new ArmorIncreaseBuff();
                            break;

                        case EssenceType.Water:
                            localBuff = new EnergyRegenerationBuff();
                            break;

                        case EssenceType.Air:
                            localBuff = new StunChanceIncreaseBuff();
                            break;
                    }

                    break;


                case 3:  // CriticalChanceIncrease, MagicResistanceIncrease, CooldownReduction, BlockChanceIncreaseBuff

                    switch (essenceType)
                    {
                        case EssenceType.Fire:
                            localBuff = new CriticalChanceIncreaseBuff();
                            break;

                        case EssenceType.Earth:
                            localBuff = new MagicResistanceIncreaseBuff();
                            break;

                        case EssenceType.Water:
                            localBuff = new CooldownReductionBuff();
                            break;

                        case EssenceType.Air:
                            localBuff = new BlockChanceIncreaseBuff();
                            break;
                    }


                    break;

            }



            if (localBuff != null)
            {
                // The roll is drawn between 0.6 and the table value for the slot being filled (the
                // current count); if that entry is zero or less, the upper bound is 0.7.
                localBuff.BaseRandom = RandomHelper.RandomFloat(0.6f, ItemHelper.ItemQualityTable[Level][currentBuffCount] <= 0 ? 0.7f : ItemHelper.ItemQualityTable[Level][currentBuffCount]);
                localBuff.SetLevel(Level);

                // Going through AddBuff also updates quality to match the new count.
                if (addToBuffList)
                    AddBuff(localBuff);
            }

            return localBuff;
        }

        public SecureLong GetRemainingBlockTime()
        {
            return 0L;
        }

        /// <summary>
        /// Treats the block time as seconds; for example, 3725 shows as "1:02:05" and 125 as
        /// "02:05". The hour part appears only when it is non-zero.
        /// </summary>
        public string GetRemainingBlockTimeDisplayValue()
        {
            TimeSpan remainingTime = new TimeSpan(GetRemainingBlockTime() * TimeSpan.TicksPerSecond);

            if (remainingTime.Hours > 0)
                return remainingTime.Hours.ToString() + ":" + remainingTime.Minutes.ToString("00") + ":" + remainingTime.Seconds.ToString("00");
            else
                return remainingTime.Minutes.ToString("00") + ":" + remainingTime.Seconds.ToString("00");
        }

        /// <summary>
        /// The base clone supplies the copied fields. Each buff is cloned and appended, so the
        /// clone's list holds buff clones rather than the original buff objects.
        /// </summary>
        public override BaseItem Clone()
        {
            Item clone = base.Clone() as Item;
            clone.PlayerType = PlayerType;

            foreach (var buff in BuffList)
            {
                clone.BuffList.Add(buff.Clone());
            }

            clone.BaseUpgradePrice = BaseUpgradePrice;
            
            return clone;
        }

        /// <summary>
        /// Re-syncs every buff with the current Level, as LoadFromXml does after reading.
        /// </summary>
        public virtual void LoadResources()
        {
            foreach (var buff in BuffList)
                buff.SetLevel(Level);
        }
        

        #region save / load from xml

        /// <summary>
        /// Replaces two retired buff types with current ones and rescales each BaseRandom from the
        /// old range to a 0–1 fraction, using (value − min) / (max − min). For example, ExtraDamage
        /// at 0.325 in the range 0.15–0.5 becomes 0.5. Unlisted types keep the range 0–1, so their
        /// value is unchanged. A value outside its range maps outside 0–1.
        /// </summary>
        private IList<BaseBuff> ConvertToVersion76Buffs(IList<BaseBuff> oldBuffs)
        {
            List<BaseBuff> newBuffs = new List<BaseBuff>();

            foreach (var buff in oldBuffs)
            {
                BaseBuff convertedBuff = null;
                float currentFactor = buff.BaseRandom;
                float minBaseRandom = 0;
                float maxBaseRandom = 1;

                if (buff is EnergyStealBuff)
                {
                    convertedBuff = new EnergyRegenerationBuff();
                    minBaseRandom = 0.15f;
                    maxBaseRandom = 0.5f;
                }
                else if (buff is ChargeTimeReductionBuff)
                {
                    convertedBuff = new CriticalChanceIncreaseBuff();
                    minBaseRandom = Item.UpgradeIncreaser;
                    maxBaseRandom = 0.25f;
                }
                else if (buff is ArmorIncreaseBuff)
                {
                    minBaseRandom = 0.15f;
                    maxBaseRandom = 0.5f;
                }
                else if (buff is BlockChanceIncreaseBuff)
                {
                    minBaseRandom = 0.01f;
                    maxBaseRandom = Item.UpgradeIncreaser;
                }
                else if (buff is CooldownReductionBuff)
                {
                    minBaseRandom = 0.04f;
                    maxBaseRandom = 0.15f;
                }
                else if (buff is CriticalChanceIncreaseBuff)
                {
                    minBaseRandom = 0.02f;
                    maxBaseRandom = Item.UpgradeIncreaser;
                }
                else if (buff is EnergyCostReductionBuff)
                {
                    minBaseRandom = 0.08f;
                    maxBaseRandom = 0.2f;
                }
                else if (buff is EnergyIncreaseBuff)
                {
                    minBaseRandom = 0.3f;
                    maxBaseRandom = 0.8f;
                }
                else if (buff is EnergyRegenerationBuff)
                {
                    minBaseRandom = 0.2f;
                    maxBaseRandom = 0.5f;
                }
                else if (buff is ExtraDamageBuff)
                {
                    minBaseRandom = 0.15f;
                    maxBaseRandom = 0.5f;
                }
                else if (buff is HealthIncreaseBuff)
                {
                    minBaseRandom = 0.02f;
                    maxBaseRandom = 0.10f;
                }
                else if (buff is HealthRegenerationBuff)
                {
                    minBaseRandom = 0.09f;
                    maxBaseRandom = 0.11f;
                }
                else if (buff is MoveSpeedIncreaseBuff)
                {
                    minBaseRandom = Item.UpgradeIncreaser;
                    maxBaseRandom = 0.3f;
                }

                // Buffs that keep their type are rescaled in place, so the returned list can share
                // instances with the input.
                if (convertedBuff == null)
                    convertedBuff = buff; // no replacement found, directly convert the current buff

                convertedBuff.BaseRandom = (currentFactor - minBaseRandom) / (maxBaseRandom - minBaseRandom);

                newBuffs.Add(convertedBuff);
            }

            return newBuffs;
        }

        /// <summary>
        /// The extra attributes are written only in instance mode, using invariant culture so
        /// LoadFromXml parses them back the same way on any locale.
        /// </summary>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                node.AddAttribute(Item.PlayerTypeProperty, ((int)PlayerType).ToString(NumberFormatInfo.InvariantInfo));
                node.AddAttribute(Item.UpgradePriceProperty, BaseUpgradePrice.ToString(NumberFormatInfo.InvariantInfo));
                info.ListToXml(node, Item.BuffListProperty, BuffList);
                node.AddAttribute(Item.TimeOfPurchaseProperty, TimeOfPurchase.ToString(DateTimeFormatInfo.InvariantInfo));
            }

            return node;
        }

        /// <summary>
        /// The order matters. base.LoadFromXml must set Level and GoldPrice first, buffs are
        /// levelled only after any conversion, and TimeOfPurchase comes last because its setter
        /// uses Level.
        /// </summary>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                PlayerType = (UnitRace)int.Parse(node.GetAttribute(Item.PlayerTypeProperty, false), NumberFormatInfo.InvariantInfo);

                // When the version 10 check fails, the upgrade price is derived as a third of
                // GoldPrice; for example, 900 gives 300.
                if (info.CheckVersion(10)) // to be save for upgrades
                    BaseUpgradePrice = long.Parse(node.GetAttribute(Item.UpgradePriceProperty, false), NumberFormatInfo.InvariantInfo);
                else
                    BaseUpgradePrice = GoldPrice / 3;

                BuffList = info.ListFromXml<BaseBuff>(node, Item.BuffListProperty);

                // Buffs passing CheckVersion(1, 75) are converted to the newer buff set and value
                // scale before levelling.
                if (info.CheckVersion(1, 75))
                    BuffList = ConvertToVersion76Buffs(BuffList);

                foreach (var buff in BuffList)
                    buff.SetLevel(Level);

                if (info.CheckVersion(131))
                    TimeOfPurchase = DateTime.Parse(node.GetAttribute(TimeOfPurchaseProperty, false), DateTimeFormatInfo.InvariantInfo);
            }
        }

        /// <summary>
        /// Buffs are written only in Full mode, so ReadFromStream must be called with the same mode
        /// to keep the stream aligned.
        /// </summary>
        public override void WriteToStream(System.IO.BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            if (mode == ReadWriteMode.Full)
                ObjectHelper.ListToStream(writer, mode, BuffList);
        }

        /// <summary>
        /// In Full mode the stream replaces BuffList entirely. In other modes the existing list is
        /// kept.
        /// </summary>
        public override void ReadFromStream(System.IO.BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == ReadWriteMode.Full)
                BuffList = ObjectHelper.ListFromStream<BaseBuff>(reader, mode);
        }
        #endregion

    }
}
