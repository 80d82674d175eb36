/*
 * Lists the interstitial kinds, from account and gold-member prompts to ads, hints and purchase
 * popups.
 */
namespace Soulcraft.Engine
{
    public enum InterstitialTypes
    {
        /// <summary>
        /// Undefined has value zero, so a default-initialized field of this type reads as
        /// Undefined.
        /// </summary>
        Undefined,
        CreateAccount,
        BecomeGoldMember,
        ClaimFreeBooster,
        ClaimFreeGold,
        FullscreenAd,
        AdMob,
        NonBlockableAd,
        TapJoyHint,
        AdoptAPet,
        DefeatedHint,
        CraftingHint,
        RateUs,
        PackageSuggestion,
        BonusGoldPackage1,
        BonusGoldPackage2,
        GuardianSpiritHint,
        UnlockChapter,
        BuyHeartPopup,
        NotEnoughGoldPopup,
        RefreshTargsQuestsPopup,
        RefreshQustomQuestPopup,
        ComboSystemInfoPopup
    }
}
