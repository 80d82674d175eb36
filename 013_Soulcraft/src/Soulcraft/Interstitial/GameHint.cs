/*
 * Types for interstitial screens: a parameterless delegate type named for the step after an
 * interstitial, the kinds of game hints, when a hint is used (Pre, PostVictory, PostDefeat) and
 * the ad networks an interstitial can come from. Each enum keeps 0 for Undefined, so a
 * default-initialized value means nothing was chosen.
 */
using Delta.Rendering.Basics;
using Delta.Rendering.Cameras;
using Delta.UserInterface.I18n;

namespace Soulcraft.Interstitial
{
    public delegate void PostInterstitialDelegate();

    #region game hints#
    /// <summary>
    /// Hint kinds run from 1 to 13 without gaps; Undefined (0) marks a hint with no kind.
    /// </summary>
    public enum GameHintType : int
    {
        Undefined               = 0,
        GoldMember              = 1,
        Defeated                = 2,
        Rate                    = 3,
        Pet                     = 4,
        Crafting                = 5,
        Combo                   = 6,
        Booster                 = 7,
        SoulQuest               = 8,
        PackageSuggestion       = 9,
        NotEnoughtGold          = 10,
        Shapes                  = 11,
        BetQuest                = 12,
        SpecialGoldOffer        = 13

    }

    public enum GameHintUsage : int
    {
        Undefined               = 0,
        Pre                     = 1,
        PostVictory             = 2,
        PostDefeat              = 3
    }
    #endregion

    #region interstitial ads
    /// <summary>
    /// Each value other than Undefined names one ad network; Undefined (0) means no network is set.
    /// </summary>
    public enum InterstitialType : int
    {
        Undefined               = 0,
        Chartboost              = 1,
        AdColony                = 2,
        Admob                   = 3,
        WindowsAdvertising      = 4
    }
    #endregion
}
