using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.I18n;
using Soulcraft.Player;

namespace Soulcraft.UI.Notifications.GoldRewards
{
    /// <summary>
    /// One gold reward: the gold a level of a category gives once its goal is reached.
    /// </summary>
    public class GoldReward
    {
        #region Properties

        public RewardCategory Category { get; private set; }

        /// <summary>
        /// The level of the reward within its category, starting at 1.
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// Gold the reward gives; gold members get twice as much.
        /// </summary>
        public SecureLong Amount { get; private set; }

        /// <summary>
        /// The goal value, for example the days played in a row for a loyalty reward.
        /// </summary>
        public int Goal { get; private set; }

        public string IconName { get; private set; }

        /// <summary>
        /// The text of the reward's goal, for example "Play 7 days in a row".
        /// </summary>
        public string Name
        {
            get { return Language.Get("goldreward_" + Category.ToString().ToLower() + "_goal", Goal.ToString()); }
        }

        /// <summary>
        /// The title of the reward.
        /// </summary>
        public string Description
        {
            get { return Language.Get("goldreward_" + Category.ToString().ToLower()); }
        }

        #endregion

        #region Constructors

        public GoldReward(RewardCategory category, int level, long amount, int goal)
        {
            Category = category;
            Level = level;
            Amount = amount;
            Goal = goal;
            IconName = "";
        }

        #endregion

        #region Methods

        /// <summary>
        /// True once the player reached the goal of this reward.
        /// </summary>
        public virtual bool IsFulfilled()
        {
            AccountData account = Program.RootScene != null ? Program.RootScene.AccountData : null;
            if (account == null)
            {
                return false;
            }

            switch (Category)
            {
                case RewardCategory.Campaign:
                    return Program.RootScene.Player != null &&
                        Program.RootScene.Player.LastSolvedCampaignLevel.ChapterId > Goal;
                case RewardCategory.ConnectionFacebook:
                    return account.LikeOnFacebook;
                case RewardCategory.ConnectionGoogle:
                    return account.GooglePlusLike;
                case RewardCategory.Loyalty:
                    return account.DaysInRowPlayed >= Goal;
                case RewardCategory.HeroLottery:
                    return account.IsShapeBackupAvailable;
                case RewardCategory.DailySurvival:
                    return Program.RootScene.Player != null && Program.RootScene.Player.SurvivalResult != null &&
                        Program.RootScene.Player.SurvivalResult.Score >= Goal;
                default:
                    // League and soul quest levels are unlocked by the server with the savegame
                    // sync.
                    return account.GetUnlockedRewardLevel(Category) >= Level;
            }
        }

        #endregion
    }
}
