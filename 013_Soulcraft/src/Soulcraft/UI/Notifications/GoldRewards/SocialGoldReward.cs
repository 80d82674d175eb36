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
    }
}
