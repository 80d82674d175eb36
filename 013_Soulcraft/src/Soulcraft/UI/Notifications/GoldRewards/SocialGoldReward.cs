using Soulcraft.Social.LadderSystem;

namespace Soulcraft.UI.Notifications.GoldRewards
{
    /// <summary>
    /// A gold reward of the league: each level stands for the next league reached.
    /// </summary>
    public class SocialGoldReward : GoldReward
    {
        public SocialGoldReward(int level, long amount)
            : base(RewardCategory.Social, level, amount, level)
        {
        }

        /// <summary>
        /// Reached once the player climbed as many leagues above the first one, Bronze, as the
        /// level says; the league has to be loaded from the server for that.
        /// </summary>
        public override bool IsFulfilled()
        {
            LadderContainer league = Program.RootScene != null ? Program.RootScene.LadderContainer : null;
            return league != null && !league.NeedSync && (int)Ladder.Bronze - league.OwnPlayer.LadderY >= Goal;
        }
    }
}
