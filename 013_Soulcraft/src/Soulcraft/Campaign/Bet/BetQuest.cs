/*
 * Tracks a player's chain of bet fights and its progress. CreateBetQuest fills BetQuestList
 * through BetQuestHelper, sets State to Initial and points CurrentQuestIndex at entry 0;
 * GetMetaLevel then resolves the fight at that index. Update moves the index forward on a win, so
 * ClaimCurrentReward pays out the entry just before it and then closes the chain. HandleLevelUp
 * rescales the fights not yet played. SaveToXml and LoadFromXml persist the state, the index, the
 * claimable flag and the list.
 */
namespace Soulcraft.Campaign.Bet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    using Delta.Utilities.Xml;
    using Delta.Utilities.Tracker;

    using Soulcraft.Entities.Environment.LifeTimeEntities;
    using Soulcraft.Entities.Units.Player;
    using Soulcraft.Level;

    public class BetQuest : IXmlSavable
    {
        #region Constant fields

        public const string BetQuestKeyword = "BetQuest";

        private const string BetQuestListKeyword = "BetQuestList";

        private const string CurrentQuestIndexKeyword = "CurrentQuestIndex";

        private const string StateKeyword = "State";

        private const string IsRewardClaimableKeyword = "RewardClaimable";

        #endregion

        #region Fields

        /// <summary>
        /// Picked in CreateBetQuest and used there for the fight count and for every
        /// AssembleQuestData call; SaveToXml does not write it.
        /// </summary>
        private int difficultyProgressId;

        private int gameModeId;

        #endregion

        #region Properties

        public IList<BetQuestData> BetQuestList { get; set; }

        /// <summary>
        /// Stays -1 until a quest is created; after a win it names the next fight, so it can equal
        /// BetQuestList.Count once the last fight is won.
        /// </summary>
        public int CurrentQuestIndex { get; private set; }

        /// <summary>
        /// Yields -1 both for a null list and for an empty one.
        /// </summary>
        public int LastQuestIndex
        {
            get
            {
                if (this.BetQuestList != null)
                {
                    return this.BetQuestList.Count - 1;
                }
                return -1;
            }
        }

        /// <summary>
        /// One-based form of CurrentQuestIndex: 0 before creation and 1 at the first fight.
        /// </summary>
        public int Progress
        {
            get
            {
                return this.CurrentQuestIndex + 1;
            }
        }

        public BetQuestState State { get; private set; }

        public bool IsInitialized
        {
            get
            {
                // Relies on enum order: any state declared after Unassigned counts as initialized.
                return this.State > BetQuestState.Unassigned;
            }
        }

        public bool IsCreationPossible
        {
            get
            {
                // A new chain can be built from the start, after a loss, or once the chain has
                // ended or its reward has been claimed.
                return this.State == BetQuestState.Initial || this.State == BetQuestState.Defeat || this.State == BetQuestState.Final;
            }
        }

        public bool IsRewardClaimable { get; private set; }

        #endregion

        #region Constructors

        public BetQuest()
        {
            this.BetQuestList = new List<BetQuestData>();

            this.State = BetQuestState.Unassigned;
            this.CurrentQuestIndex = -1;
            this.IsRewardClaimable = false;
        }

        #endregion

        #region Methods

        public bool CreateBetQuest(BasePlayer player)
        {
            // The counter rises on every call, including calls that build no entry and return
            // false.
            player.BetCreationCount++;

            // The table is indexed by level minus one, so a level 1 player reads entry 0.
            int startingEnemyLevel = BetQuestHelper.QuestBaseLevel[player.Level - 1];

            this.difficultyProgressId = BetQuestHelper.GetInitialDifficultyProgressId();
            this.gameModeId = BetQuestHelper.GetInitialGameModeSelectionId();

            // A new list replaces the old one, so entries from a previous chain are dropped.
            this.BetQuestList = new List<BetQuestData>();
            BetQuestData betQuestData = null;
            int currentEnemyLevel = startingEnemyLevel;
            int previousLocationId = -1;

            for (int i = 0, progressCount = BetQuestHelper.GetMaxProgressCount(this.difficultyProgressId); i < progressCount; i++)
            {
                betQuestData = BetQuestHelper.AssembleQuestData(player, i, this.difficultyProgressId, currentEnemyLevel, this.gameModeId, previousLocationId);
                // Null results are skipped, so the list can be shorter than progressCount; enemy
                // level and location carry forward only from accepted entries, so each fight is
                // built from the one before it.
                if (betQuestData != null)
                {
                    currentEnemyLevel = betQuestData.BaseEnemyLevel;
                    previousLocationId = betQuestData.LocationId;
                    this.BetQuestList.Add(betQuestData);
                }
            }

            if (this.BetQuestList.Count > 0)
            {
                this.State = BetQuestState.Initial;
                this.CurrentQuestIndex = 0;
                return true;
            }
            // State and index keep their old values, but the list has already been replaced with
            // an empty one.
            return false;
        }

        public void Unlock()
        {
            this.State = BetQuestState.Available;
        }

        public void Update(bool success)
        {
            // A loss ends the chain and forfeits any reward that has not been claimed.
            if (!success)
            {
                this.State = BetQuestState.Defeat;
                this.IsRewardClaimable = false;
                return;
            }

            // With an index outside the list (no quest created, or already past the last fight), a
            // win changes nothing.
            if (this.CurrentQuestIndex > -1 && this.CurrentQuestIndex < this.BetQuestList.Count)
            {
                this.IsRewardClaimable = true;
                this.CurrentQuestIndex++;

                // Example with 3 entries: winning at index 2 raises the index to 3, which equals
                // Count, so the state becomes Final; winning at index 1 raises it to 2, which
                // gives Won.
                if (this.CurrentQuestIndex >= this.BetQuestList.Count)
                {
                    this.State = BetQuestState.Final;
                }
                else
                {
                    this.State = BetQuestState.Won;
                }
            }
        }

        /// <summary>
        /// Passes levelChange to UpdateData for the current fight, or from the next fight on when
        /// excludeCurrent is set, through to the end; fights already won are left alone.
        /// </summary>
        public void HandleLevelUp(int playerLevel, int levelChange, bool excludeCurrent)
        {
            int currentQuestIndex = this.CurrentQuestIndex;
            if (excludeCurrent)
            {
                currentQuestIndex++;
            }

            for (int questIndex = currentQuestIndex; questIndex < this.BetQuestList.Count; questIndex++)
            {
                this.BetQuestList[questIndex].UpdateData(playerLevel, levelChange);
            }
        }

        public MetaLevel GetMetaLevel()
        {
            // Index 0 is a valid fight, so the check starts at zero.
            if (this.CurrentQuestIndex >= 0 && this.CurrentQuestIndex < this.BetQuestList.Count)
            {
                return MetaLevelData.Get(this.BetQuestList[this.CurrentQuestIndex].LocationId, this.BetQuestList[this.CurrentQuestIndex].GameModeId);
            }
            // Returns null before creation, when the index is -1, and after the final win, when
            // the index is past the end.
            return null;
        }

        public bool ClaimCurrentReward(BasePlayer player)
        {
            // Update has already moved the index past the won fight, so the reward belongs to the
            // entry before it; at least one win is needed, because at index 0 this gives -1.
            int questIndex = this.CurrentQuestIndex - 1;
            bool status = false;
            BetQuestReward betQuestReward = this.BetQuestList[questIndex].Reward;

            switch (betQuestReward.RewardType)
            {
                case BetQuestRewardType.EpicItem:
                case BetQuestRewardType.Item:
                    var rewardItem = betQuestReward.RewardValue as Equipment.Item;
                    if (rewardItem != null)
                    {
                        // The equipment slot is looked up by the reward item's Type. The item
                        // already in that slot goes to the inventory unless the slot is empty or
                        // holds one of the two special item kinds.
                        var unlockedItem = player.Items[(int)rewardItem.Type];
                        if (unlockedItem != null && !(unlockedItem is Equipment.SpecialItems.EtherealItem) && !(unlockedItem is Equipment.SpecialItems.SwordOfSouls))
                        {
                            player.Inventory.AddItem(player.Items[(int)rewardItem.Type]);
                        }

                        player.Inventory.RemoveItem(rewardItem);
                        player.AddItem(rewardItem);
                        status = true;
                    }
                    break;

                case BetQuestRewardType.EssenceAir:
                    // Each essence case passes the reward amount, read as a SecureLong, to
                    // TakeEssence with the matching essence type.
                    player.TakeEssence(EssenceType.Air, betQuestReward.GetReward<Delta.Utilities.Datatypes.AntiHack.SecureLong>());
                    status = true;
                    break;

                case BetQuestRewardType.EssenceEarth:
                    player.TakeEssence(EssenceType.Earth, betQuestReward.GetReward<Delta.Utilities.Datatypes.AntiHack.SecureLong>());
                    status = true;
                    break;

                case BetQuestRewardType.EssenceFire:
                    player.TakeEssence(EssenceType.Fire, betQuestReward.GetReward<Delta.Utilities.Datatypes.AntiHack.SecureLong>());
                    status = true;
                    break;

                case BetQuestRewardType.EssenceLight:
                    player.TakeEssence(EssenceType.Light, betQuestReward.GetReward<Delta.Utilities.Datatypes.AntiHack.SecureLong>());
                    status = true;
                    break;

                case BetQuestRewardType.EssenceWater:
                    player.TakeEssence(EssenceType.Water, betQuestReward.GetReward<Delta.Utilities.Datatypes.AntiHack.SecureLong>());
                    status = true;
                    break;
            }

            // If the reward type has no case, or an item reward is not an Equipment.Item, status
            // stays false: nothing is tracked and the state and flag stay as they were.
            if (status)
            {
                Tracker.Instance.TrackEvent(
                    (int)Soulcraft.Tracking.TrackingEventType.BetQuestWon,
                    player.Level,
                    0, // NOT USED
                    questIndex,
                    (int)betQuestReward.RewardType);

                // After a successful claim the state becomes Final even if fights remain, which
                // makes IsCreationPossible true.
                this.State = BetQuestState.Final;
                this.IsRewardClaimable = false;
            }
            return status;
        }

        public void SetIdentifier(int identifier) { }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1; // NOT USED
        }

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<BetQuest>(parentNode, BetQuestKeyword, this);

            // State and the flag are written with ToString and read back with Enum.Parse and
            // bool.Parse, so the enum names must stay stable; the index uses the invariant culture
            // on both sides.
            node.AddAttribute(BetQuest.StateKeyword, this.State.ToString());
            node.AddAttribute(BetQuest.CurrentQuestIndexKeyword, this.CurrentQuestIndex.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(BetQuest.IsRewardClaimableKeyword, this.IsRewardClaimable.ToString());

            info.ListToXml<BetQuestData>(node, BetQuest.BetQuestListKeyword, this.BetQuestList);

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Reads the same attribute keywords that SaveToXml writes and replaces the whole list
            // with the one loaded from the list node.
            this.State = (BetQuestState)System.Enum.Parse(typeof(BetQuestState), node.GetAttribute(BetQuest.StateKeyword, false));
            this.CurrentQuestIndex = int.Parse(node.GetAttribute(BetQuest.CurrentQuestIndexKeyword, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            this.IsRewardClaimable = bool.Parse(node.GetAttribute(BetQuest.IsRewardClaimableKeyword, false));

            this.BetQuestList = info.ListFromXml<BetQuestData>(node, BetQuest.BetQuestListKeyword);
        }

        #endregion
    }
}
