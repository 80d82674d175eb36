/*
 * Categories of gold rewards. No member has value 4 or 7, so casting either gives an unnamed
 * category that prints as its number; the named ones keep fixed values between 0 and 9.
 */
namespace Soulcraft.UI.Notifications.GoldRewards
{
    #region reward category
    public enum RewardCategory : int
    {
        Campaign                                = 0,
        Social                                  = 1,
        DailySurvival                           = 2,
        SoulQuest                               = 3,
        ConnectionFacebook                      = 5,
        ConnectionGoogle                        = 6,
        Loyalty                                 = 8,
        HeroLottery                             = 9
    }
    #endregion Reward Category
}
