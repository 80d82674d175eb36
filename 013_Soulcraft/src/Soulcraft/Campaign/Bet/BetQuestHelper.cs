namespace Soulcraft.Campaign.Bet
{
    using Delta.Utilities.Datatypes.AntiHack;
    using Delta.Utilities.Helpers;
    using Soulcraft.Campaign.Challenges;
    using Soulcraft.Entities.Units.Player;
    using Soulcraft.Equipment;

    /// <summary>
    /// Builds the fights of a bet quest. The enemy levels, locations and game modes follow the
    /// progressions of the challenge quests; each fight but the last rewards essences of one
    /// element, the last fight an item.
    /// </summary>
    public static class BetQuestHelper
    {
        /// <summary>
        /// The enemy level the chain starts at, indexed by the player's level minus one.
        /// </summary>
        public static int[] QuestBaseLevel
        {
            get { return ChallengeQuestHelper.ChallengeBaseLevel; }
        }

        public static int GetInitialDifficultyProgressId()
        {
            return ChallengeQuestHelper.GetInitialDifficultyProgressId();
        }

        public static int GetInitialGameModeSelectionId()
        {
            return ChallengeQuestHelper.GetInitialGameModeSelectionId();
        }

        public static int GetMaxProgressCount(int difficultyProgressId)
        {
            return ChallengeQuestHelper.GetMaxProgressCount(difficultyProgressId);
        }

        /// <summary>
        /// The fight at the given index of the chain, one step of the difficulty progression
        /// above the previous fight and at another location than it.
        /// </summary>
        public static BetQuestData AssembleQuestData(BasePlayer player, int progressIndex, int difficultyProgressId,
            int previousEnemyLevel, int gameModeSelectionId, int previousLocationId)
        {
            ChallengeQuestData quest = ChallengeQuestHelper.AssembleQuestData(player, previousLocationId, progressIndex + 1,
                previousEnemyLevel, difficultyProgressId, gameModeSelectionId);

            BetQuestReward reward;
            if (progressIndex == GetMaxProgressCount(difficultyProgressId) - 1)
            {
                reward = new BetQuestReward(BetQuestRewardType.Item,
                    ItemHelper.CreateItem(quest.DifficultyLevel, player.Level, player.Race, true));
            }
            else
            {
                BetQuestRewardType essenceType = (BetQuestRewardType)(RandomHelper.RandomInt(5) + (int)BetQuestRewardType.EssenceLight);
                reward = new BetQuestReward(essenceType, new SecureLong(GetEssenceAmount(quest.DifficultyLevel, progressIndex)));
            }

            return new BetQuestData(quest.Location, quest.GameMode, quest.DifficultyLevel, quest.Difficulty, reward);
        }

        /// <summary>
        /// The reward of a fight whose enemies got the given number of levels stronger: items are
        /// upgraded by these levels, essence rewards grow by one essence for every level.
        /// </summary>
        public static BetQuestReward UpdateReward(BetQuestReward reward, int levelChange)
        {
            if (levelChange <= 0)
            {
                return reward;
            }

            switch (reward.RewardType)
            {
                case BetQuestRewardType.Item:
                case BetQuestRewardType.EpicItem:
                    reward.GetReward<Item>().Upgrade(levelChange);
                    return reward;
                case BetQuestRewardType.Undefined:
                    return reward;
                default:
                    long essences = reward.GetReward<SecureLong>().GetValue() + levelChange;
                    return new BetQuestReward(reward.RewardType, new SecureLong(essences));
            }
        }

        /// <summary>
        /// One essence for every five enemy levels, and one more for every fight already won.
        /// </summary>
        private static long GetEssenceAmount(int enemyLevel, int progressIndex)
        {
            return 1 + enemyLevel / 5 + progressIndex;
        }
    }
}
