/*
 * Kinds of events that can be tracked, from login and level progress to purchases, ad clicks and
 * network errors.
 */
namespace Soulcraft.Tracking
{
    /// <summary>
    /// Specifies the various events that can be traced.
    /// </summary>
    public enum TrackingEventType
    {
        /// <summary>
        /// Values count up from zero in declaration order, so inserting a member anywhere but the
        /// end shifts the value of every later member.
        /// </summary>
        Login,
        Logout,
        InputDevice,
        TutorialIngame,
        TutorialMenu,
        DownloadStart,
        DownloadEnd,
        BuyForGold,
        LevelStart,
        LevelEnd,
        Register,
        GameStart,
        DailyFreeGold,
        FacebookFreeGold,
        NewAccount,
        Purchase,
        ClaimPaidGold,
        LevelFailed,
        BuyForSouls,
        AchievementUnlocked,
        AdClicked,
        InterstitialOpened,
        ConnectAccountAndTracking,
        SyncAccount,
        ChallengeRewardClaim,
        NetworkError,
        BetQuestWon,
    }
}
