/*
 * Tracks one player's challenge run from creation to its end. Create starts it at progress 1, each
 * UpdateChallenge call advances the count, moves the pending reward into the current one and
 * rebuilds the level, HandleLevelUp raises the running step's difficulty, and Conclude ends the
 * run and starts the reset timer. Step settings, and the State that drives IsFinished, live in a
 * ChallengeQuestData object. ChallengeQuestHelper rebuilds the playable MetaLevel from that object
 * whenever it changes. SaveToXml and LoadFromXml store the run, that data object and both rewards
 * as one XML node.
 */
using Delta.Utilities.Xml;

using Soulcraft.Entities.Units.Player;

using Soulcraft.Helpers;
using Soulcraft.Level;

using System;
using System.Collections.Generic;

namespace Soulcraft.Campaign.Challenges
{
    public class ChallengeQuest : IXmlSavable
    {
        public const string ChallengeQuestKeyword = "ChallengeQuest";

        /// <summary>
        /// Attribute names in the saved node; renaming one stops LoadFromXml from finding values
        /// written under the old name.
        /// </summary>
        private const string ProgressCountKeyword = "QuestCount";
        private const string QuestKeyword = "Quest";
        private const string DifficultyLevelKeyword = "DifficultyLevel";
        private const string DifficultyTypeKeyword = "DifficultyType";
        private const string LocationKeyword = "Location";
        private const string GameModeKeyword = "GameMode";
        private const string RewardListKeyword = "RewardList";
        private const string ResetKeyword = "Reset";
        private const string TimeOfCreationKeyword = "TimeOfCreation";
        private const string DifficultyProgressIdKeyword = "DifficultyProgressId";
        private const string GameModeSelectionIdKeyword = "SelectionId";
        private const string RewardClaimableKeyword = "RewardClaimable";
        private const string BaseLevelKeyword = "BaseLevel";
        private const string IsCurrentChallengePaidKeyword = "Paid";

        private MetaLevel quest;
        private ChallengeQuestData challengeMetaInfo;
        /// <summary>
        /// ChallengeBaseLevel entry for the player's level at the last Create or advancing
        /// UpdateChallenge; UpdateChallenge adds the rise to the next entry onto the difficulty
        /// level.
        /// </summary>
        private int baseLevel;

        /// <summary>
        /// The constructor leaves ProgressCount at 0 and Create sets it to 1, so this turns true
        /// once a run has been created, or loaded with a positive count.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return ProgressCount > 0;
            }
        }

        public bool ResetAvailable { get; set; }

        public ChallengeQuestState State
        {
            get
            {
                return challengeMetaInfo.State;
            }
        }

        /// <summary>
        /// True after Conclude, or once ProgressCount reaches the maximum for DifficultyProgressId;
        /// with a maximum of 5 the run counts as finished at 5, before the Final step raises the
        /// count to 6.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return (State == ChallengeQuestState.Claimed) ||
                       (State == ChallengeQuestState.Defeat) ||
                       (ProgressCount >= ChallengeQuestHelper.GetMaxProgressCount(DifficultyProgressId));
            }
        }

        public bool RewardClaimable { get; private set; }

        /// <summary>
        /// Built from challengeMetaInfo only when nothing is cached; Create, UpdateChallenge and
        /// HandleLevelUp rebuild it themselves when they change the data.
        /// </summary>
        public MetaLevel Quest
        {
            get
            {
                if (quest == null)
                {
                    quest = ChallengeQuestHelper.CreateChallengeQuest(challengeMetaInfo);
                }

                return quest;
            }
        }

        public ChallengeQuestReward CurrentReward { get; set; }

        public ChallengeQuestReward NextReward { get; set; }

        public DateTime StartResetTimer { get; set; }

        public int ProgressCount { get; set; }

        public int DifficultyProgressId { get; set; }

        public bool IsCurrentChallengePaid { get; set; }

        public int GameModeSelectionId { get; set; }

        /// <summary>
        /// True when no run was ever created or a reset was granted; Create and Conclude both clear
        /// ResetAvailable.
        /// </summary>
        public bool CanCreateNewChallenge
        {
            get
            {
                return !IsInitialized || ResetAvailable;
            }
        }

        public ChallengeQuest()
        {
            ResetAvailable = false;
            ProgressCount = 0;
            DifficultyProgressId = 0;
            GameModeSelectionId = 0;
            challengeMetaInfo = new ChallengeQuestData();
            CurrentReward = new ChallengeQuestReward();
            NextReward = new ChallengeQuestReward();
            IsCurrentChallengePaid = false;
        }

        /// <summary>
        /// Levels start at 1, so ChallengeBaseLevel is read at player.Level - 1. The data is
        /// assembled at location 0 with the helper's initial ids and the player's creation counter
        /// is raised. The current reward starts empty and the next one is the helper's initial
        /// reward for the player's level.
        /// </summary>
        public void Create(BasePlayer player)
        {
            ProgressCount = 1;
            baseLevel = ChallengeQuestHelper.ChallengeBaseLevel[player.Level - 1];
            RewardClaimable = true;
            player.ChallengeCreationCount++;
            ResetAvailable = false;
            IsCurrentChallengePaid = false;
            DifficultyProgressId = ChallengeQuestHelper.GetInitialDifficultyProgressId();
            GameModeSelectionId = ChallengeQuestHelper.GetInitialGameModeSelectionId();
            challengeMetaInfo =
                ChallengeQuestHelper.AssembleQuestData(player, 0, ProgressCount, baseLevel, DifficultyProgressId,
                                                       GameModeSelectionId);
            quest = ChallengeQuestHelper.CreateChallengeQuest(challengeMetaInfo);
            CurrentReward = new ChallengeQuestReward();
            NextReward = ChallengeQuestHelper.GetInitialChallengeReward(player.Level);
        }

        /// <summary>
        /// Below the maximum progress count this moves to the next step; at or above it the run
        /// enters Final. In both cases a defined NextReward becomes CurrentReward, while an
        /// Undefined one leaves the previous current reward in place.
        /// </summary>
        public void UpdateChallenge(BasePlayer player)
        {
            if (ProgressCount < ChallengeQuestHelper.GetMaxProgressCount(DifficultyProgressId))
            {
                ProgressCount++;
                int prevBaseLevel = baseLevel;
                baseLevel = ChallengeQuestHelper.ChallengeBaseLevel[player.Level - 1];
                // Difficulty grows by the rise in base level since the last step: a base of 10
                // before and 12 now adds 2 to the previous difficulty level.
                int upgradeLevels = baseLevel - prevBaseLevel;

                if (NextReward.RewardType != ChallengeRewardType.Undefined)
                {
                    CurrentReward = NextReward;
                }

                challengeMetaInfo =
                    ChallengeQuestHelper.AssembleQuestData(player, challengeMetaInfo.Location, ProgressCount,
                                                           challengeMetaInfo.DifficultyLevel + upgradeLevels,
                                                           DifficultyProgressId, GameModeSelectionId);
                quest = ChallengeQuestHelper.CreateChallengeQuest(challengeMetaInfo);
                // Must follow the rebuild above because the reward reads quest.DifficultyLevel;
                // the reward level is the helper's modifier for the new count plus 1.
                int questLevel = 1 + ChallengeQuestHelper.GetBaseLevelModifier(DifficultyProgressId, ProgressCount);
                NextReward = ChallengeQuestHelper.GetChallengeReward(questLevel, player.Level, quest.DifficultyLevel,
                                                                     player.Race);
                // Set last because AssembleQuestData replaces challengeMetaInfo, and a state
                // written earlier would be lost with the old object.
                challengeMetaInfo.State = ChallengeQuestState.Won;
            }
            else
            {
                if (NextReward.RewardType != ChallengeRewardType.Undefined)
                {
                    CurrentReward = NextReward;
                }

                // No reward is offered past the maximum, and the increment takes ProgressCount
                // above it.
                NextReward = new ChallengeQuestReward();
                challengeMetaInfo.State = ChallengeQuestState.Final;
                ProgressCount++;
            }
        }

        /// <summary>
        /// The data gains levelUpCount difficulty levels and a new type, the level is rebuilt, and
        /// the pending reward is upgraded by the same count; baseLevel stays unchanged.
        /// </summary>
        public void HandleLevelUp(int playerLevel, int levelUpCount)
        {
            challengeMetaInfo.UpgradeData(levelUpCount, playerLevel);
            quest = ChallengeQuestHelper.CreateChallengeQuest(challengeMetaInfo);
            NextReward = ChallengeQuestHelper.UpgradeReward(NextReward, levelUpCount);
        }

        /// <summary>
        /// Both flags go off and the reset timer starts at the current UTC time; a win is recorded
        /// as Claimed and a loss as Defeat, either of which makes IsFinished true.
        /// </summary>
        public void Conclude(BasePlayer player, bool success)
        {
            ResetAvailable = false;
            RewardClaimable = false;
            StartResetTimer = DateTime.UtcNow;

            if (success)
            {
                challengeMetaInfo.State = ChallengeQuestState.Claimed;
            }
            else
            {
                challengeMetaInfo.State = ChallengeQuestState.Defeat;
            }
        }

        public void SetIdentifier(int identifier) { }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Numbers and the timer are written in invariant culture so the text reads back the same
        /// on any locale. The rewards go out as one list, current first and next second, which is
        /// the order LoadFromXml reads back by index.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml(parentNode, ChallengeQuestKeyword, this);
            challengeMetaInfo.SaveToXml(node, info);
            node.AddAttribute(ProgressCountKeyword,
                              ProgressCount.ToString(
                                  System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            IList<ChallengeQuestReward> rewardList = new List<ChallengeQuestReward>();
            rewardList.Add(CurrentReward);
            rewardList.Add(NextReward);
            info.ListToXml(node, RewardListKeyword, rewardList);
            node.AddAttribute(TimeOfCreationKeyword,
                              StartResetTimer.ToString(System.Globalization.CultureInfo.InvariantCulture
                                                             .DateTimeFormat));
            node.AddAttribute(ResetKeyword, ResetAvailable.ToString());
            node.AddAttribute(DifficultyProgressIdKeyword,
                              DifficultyProgressId.ToString(
                                  System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(GameModeSelectionIdKeyword,
                              GameModeSelectionId.ToString(
                                  System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RewardClaimableKeyword, RewardClaimable.ToString());
            node.AddAttribute(BaseLevelKeyword,
                              baseLevel.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(IsCurrentChallengePaidKeyword, IsCurrentChallengePaid.ToString());

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            XmlNode questNode = node.GetChild(ChallengeQuestData.QuestDataKeyword);
            // The child is looked up by ChallengeQuestData.QuestDataKeyword, the name that class's
            // SaveToXml gives its node.
            challengeMetaInfo = info.LoadFromXml<ChallengeQuestData>(questNode);
            // int.Parse, bool.Parse and DateTime.Parse below throw when an attribute's text is not
            // in their format.
            ProgressCount =
                int.Parse(node.GetAttribute(ProgressCountKeyword),
                          System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            IList<ChallengeQuestReward> rewardList = info.ListFromXml<ChallengeQuestReward>(node, RewardListKeyword);
            CurrentReward = rewardList[0];
            NextReward = rewardList[1];
            StartResetTimer = DateTime.Parse(node.GetAttribute(TimeOfCreationKeyword),
                                             System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
            ResetAvailable = bool.Parse(node.GetAttribute(ResetKeyword));
            DifficultyProgressId =
                int.Parse(node.GetAttribute(DifficultyProgressIdKeyword),
                          System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            GameModeSelectionId =
                int.Parse(node.GetAttribute(GameModeSelectionIdKeyword),
                          System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            RewardClaimable = bool.Parse(node.GetAttribute(RewardClaimableKeyword));
            // Read only when the XmlInfo check for 160 or 162 passes; when it fails, the field
            // keeps its value from before loading.
            if (info.CheckVersion(160))
            {
                baseLevel =
                    int.Parse(node.GetAttribute(BaseLevelKeyword),
                              System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            if (info.CheckVersion(162))
            {
                IsCurrentChallengePaid = bool.Parse(node.GetAttribute(IsCurrentChallengePaidKeyword));
            }
        }
    }
}
