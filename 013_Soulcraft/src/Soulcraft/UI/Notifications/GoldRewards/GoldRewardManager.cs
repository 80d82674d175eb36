using System.Collections.Generic;
using Soulcraft.Player;

namespace Soulcraft.UI.Notifications.GoldRewards
{
    /// <summary>
    /// Holds the gold rewards of all categories, unlocks them when their goals are reached and
    /// pays them out when they are claimed. The levels reached and claimed are kept in the
    /// account.
    /// </summary>
    public class GoldRewardManager
    {
        #region Fields

        private static GoldRewardManager instance;

        private readonly Dictionary<RewardCategory, List<GoldReward>> rewards;

        #endregion

        #region Properties

        public static GoldRewardManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GoldRewardManager();
                }

                return instance;
            }
        }

        #endregion

        #region Constructors

        private GoldRewardManager()
        {
            rewards = new Dictionary<RewardCategory, List<GoldReward>>();

            // Chapters of the campaign finished.
            for (int level = 1; level <= 5; level++)
            {
                Add(new GoldReward(RewardCategory.Campaign, level, 10 * level, level));
            }

            // Leagues reached.
            for (int level = 1; level <= 5; level++)
            {
                Add(new SocialGoldReward(level, 10 * level));
            }

            // Daily challenges and soul quests won.
            for (int level = 1; level <= 5; level++)
            {
                Add(new GoldReward(RewardCategory.DailySurvival, level, 5 * level, level));
                Add(new GoldReward(RewardCategory.SoulQuest, level, 5 * level, level));
            }

            Add(new GoldReward(RewardCategory.ConnectionFacebook, 1, 10, 1));
            Add(new GoldReward(RewardCategory.ConnectionGoogle, 1, 10, 1));

            // Days played in a row.
            for (int level = 1; level <= 4; level++)
            {
                Add(new GoldReward(RewardCategory.Loyalty, level, 10 * level, 7 * level));
            }

            Add(new GoldReward(RewardCategory.HeroLottery, 1, 5, 1));
        }

        #endregion

        #region Methods

        /// <summary>
        /// The reward of the category at the level, or null if the category has no such level.
        /// </summary>
        public GoldReward GetReward(RewardCategory category, int level)
        {
            List<GoldReward> list;
            if (!rewards.TryGetValue(category, out list) || level < 1 || level > list.Count)
            {
                return null;
            }

            return list[level - 1];
        }

        /// <summary>
        /// The reward after the given level, the next one to reach.
        /// </summary>
        public GoldReward GetNextReward(RewardCategory category, int level)
        {
            return GetReward(category, level + 1);
        }

        public SocialGoldReward GetSocialReward(int level)
        {
            return GetReward(RewardCategory.Social, level) as SocialGoldReward;
        }

        public GoldReward GetDailyChallengeReward(int level)
        {
            return GetReward(RewardCategory.DailySurvival, level);
        }

        /// <summary>
        /// Categories whose locked rewards are shown on their own pages (daily challenge, hero
        /// lottery) rather than with the gold rewards.
        /// </summary>
        public bool IsHidden(RewardCategory category)
        {
            return category == RewardCategory.DailySurvival ||
                category == RewardCategory.HeroLottery;
        }

        /// <summary>
        /// Unlocks every following reward of the category whose goal is reached.
        /// </summary>
        public void CheckRewards(RewardCategory category)
        {
            AccountData account = Program.RootScene.AccountData;
            int level = account.GetUnlockedRewardLevel(category);
            GoldReward next = GetNextReward(category, level);
            while (next != null && next.IsFulfilled())
            {
                level++;
                next = GetNextReward(category, level);
            }

            if (level != account.GetUnlockedRewardLevel(category))
            {
                account.SetUnlockedRewardLevel(category, level);
                Program.RootScene.SaveAccountData = true;
            }
        }

        /// <summary>
        /// Pays the gold of all unlocked, unclaimed rewards of the category up to the level and
        /// marks them claimed. Gold members get twice the gold.
        /// </summary>
        public void ClaimRewardsUpTo(RewardCategory category, int level)
        {
            AccountData account = Program.RootScene.AccountData;
            int upTo = System.Math.Min(level, account.GetUnlockedRewardLevel(category));
            for (int claim = account.GetClaimedRewardLevel(category) + 1; claim <= upTo; claim++)
            {
                GoldReward reward = GetReward(category, claim);
                if (reward != null)
                {
                    account.Gold += account.Premium ? (long)reward.Amount * 2 : (long)reward.Amount;
                }
            }

            if (upTo > account.GetClaimedRewardLevel(category))
            {
                account.SetClaimedRewardLevel(category, upTo);
                Program.RootScene.SaveAccountData = true;
            }
        }

        private void Add(GoldReward reward)
        {
            List<GoldReward> list;
            if (!rewards.TryGetValue(reward.Category, out list))
            {
                list = new List<GoldReward>();
                rewards.Add(reward.Category, list);
            }

            list.Add(reward);
        }

        #endregion
    }
}
