/*
 * Collects, as static readonly strings on a struct with no instance members, the identifiers of UI
 * elements that carry hooks, grouped by the UI areas named in the inline comments. Because the
 * fields are static readonly rather than const, they are read at run time and cannot be used in
 * switch case labels or attribute arguments. Several values differ from their field names, and any
 * lookup compares the string value, not the field name.
 */
using System.Diagnostics.CodeAnalysis;

using Delta;

namespace Soulcraft.UI.Hooks
{
    /// <summary>
    /// Idenfitiers for all UI Elements that have a hook
    /// </summary>
    internal struct UIElementIdentifier
    {
        // Cards
        public static readonly string CardPanelId = "CardPanel";
        //Cardbutton names
        public static readonly string Button1 = "Button1";
        /// <summary>
        /// The card button ids are bare numbered names with no CardPanel prefix, e.g. "Button3".
        /// </summary>
        public static readonly string Button2 = "Button2";
        public static readonly string Button3 = "Button3";
        public static readonly string Button4 = "Button4";
        //PopupButton
        public static readonly string PopupButton1 = "PopupButton1";
        /// <summary>
        /// The popup button ids follow the same numbering, 1 to 4, with a "PopupButton" prefix.
        /// </summary>
        public static readonly string PopupButton2 = "PopupButton2";
        public static readonly string PopupButton3 = "PopupButton3";
        public static readonly string PopupButton4 = "PopupButton4";
        // Maintabs
        public static readonly string MainTabButtonSariel = "MainTabButtonSariel";
        public static readonly string MainTabButtonElixir = "MainTabButtonElixir";
        public static readonly string MainTabButtonGold = "MainTabButtonGold";
        /// <summary>
        /// The field name is singular, but the value is "MainTabButtonSkins"; the plural string is
        /// the one that gets matched.
        /// </summary>
        public static readonly string MainTabButtonSkin = "MainTabButtonSkins";
        public static readonly string MainTabButtonSkills = "MainTabButtonSkills";
        // Tabs
        public static readonly string TabButtonElixirPotion = "TabButtonElixirPotion";
        /// <summary>
        /// Sariel tab values put the page name after "TabButton", e.g. "TabButtonSarielOffer".
        /// </summary>
        public static readonly string TabButtonSarielOffer = "TabButtonSarielOffer";
        public static readonly string TabButtonSarielPack = "TabButtonSarielPack";
        public static readonly string TabButtonWeaponSkill = "TabButtonWeaponSkill";
        public static readonly string TabButtonMagicSkill = "TabButtonMagicSkill";
        public static readonly string TabButtonMoveSkill = "TabButtonMoveSkill";
        public static readonly string TabButtonArmorSkill = "TabButtonArmorSkill";
        public static readonly string TabButtonFreeGold = "TabButtonFreeGold";
        public static readonly string TabButtonBooster = "TabButtonBooster";
        /// <summary>
        /// Although listed among the tabs, this id carries the MainTabButton prefix of the main
        /// tabs above.
        /// </summary>
        public static readonly string MainTabButtonItems = "MainTabButtonItems";
        public static readonly string TabButtonWeaponItem = "TabButtonWeaponItem";
        public static readonly string TabButtonArmorItem = "TabButtonArmorItem";
        public static readonly string TabButtonBootsItem = "TabButtonBootsItem";
        public static readonly string TabButtonHelmetItem = "TabButtonHelmetItem";
        public static readonly string TabButtonGemItem = "TabButtonGemItem";
        public static readonly string TabButtonAmuletItem = "TabButtonAmuletItem";

        /// <summary>
        /// The item stats tab has no matching page id in this struct.
        /// </summary>
        public static readonly string TabButtonItemStats = "TabButtonItemStats";

        // Main Tabs in Play
        public static readonly string MainTabButtonPlay = "TabButtonPlay";
        /// <summary>
        /// MainTabButtonPlay, just above, holds "TabButtonPlay" without the MainTab prefix used by
        /// the other main tab values.
        /// </summary>
        public static readonly string TabButtonCharacter = "TabButtonCharacter";
        public static readonly string TabButtonLogin = "TabButtonLogin";

        // Main Menu
        public static readonly string MainPage = "MainPage";
        /// <summary>
        /// The values reverse the word order of the field names: MainPage_Character is
        /// "MainCharacterPage" and the popup is "MainCharacterPopup".
        /// </summary>
        public static readonly string MainPage_Character = "MainCharacterPage";
        public static readonly string MainPage_CharacterPopup = "MainCharacterPopup";

        // Root scene
        public static readonly string RootScene = "RootScene";

        // Sariel
        public static readonly string SarielPage_Offers = "SarielPage_Offers";
        public static readonly string SarielPage_Packages = "SarielPage_Packages";
        /// <summary>
        /// Sariel unlocks use "PlayPageUnlocks", which follows the Play page value pattern below
        /// rather than the "SarielPage_" prefix.
        /// </summary>
        public static readonly string SarielPage_Unlocks = "PlayPageUnlocks";

        // Elixir
        public static readonly string ElixirPage = "ElixirPage";
        /// <summary>
        /// Elixir and gold tab values end in "Tab", e.g. ElixirPage_Potions is
        /// "ElixirPage_PotionTab".
        /// </summary>
        public static readonly string ElixirPage_Potions = "ElixirPage_PotionTab";
        public static readonly string ElixirPage_Booster = "ElixirPage_BoosterTab";

        // Gold
        public static readonly string GoldPage = "GoldPage";
        public static readonly string GoldPage_FreeGold = "GoldPage_FreeGoldTab";
        public static readonly string GoldPage_Rewards = "GoldPage_RewardsTab";

        // Shapes
        public static readonly string ShapesMainPage = "ShapesMainPage";
        /// <summary>
        /// The shapes tab also ends in "Tab", while the detail popup id has no page prefix.
        /// </summary>
        public static readonly string ShapesMainPage_Shapes = "ShapesMainPage_ShapesTab";
        public static readonly string ShapeDetailPopup = "ShapeDetailPopup";

        // Social
        public static readonly string SocialPage = "SocialPage";
        /// <summary>
        /// The social sub-page values join the parts without underscores, e.g. "SocialLeaguePage".
        /// </summary>
        public static readonly string SocialLeaguePage = "SocialLeaguePage";
        public static readonly string SocialDefensePage = "SocialDefensePage";
        public static readonly string SocialSurvivalPage = "SocialSurvivalPage";
        public static readonly string SocialGuildsPage = "SocialGuildsPage";
        public static readonly string SocialFriendsPage = "SocialFriendsPage";

        // Skills
        public static readonly string SkillPage = "SkillPage";
        /// <summary>
        /// Skill and item page values put the category before "Page", e.g. SkillPage_Weapon is
        /// "SkillWeaponPage".
        /// </summary>
        public static readonly string SkillPage_Weapon = "SkillWeaponPage";
        public static readonly string SkillPage_Magic = "SkillMagicPage";
        public static readonly string SkillPage_Armor = "SkillArmorPage";
        public static readonly string SkillPage_Move = "SkillMovePage";

        //Items
        public static readonly string ItemsPage = "ItemsPage";
        public static readonly string ItemsPage_Armor = "ItemsArmorPage";
        public static readonly string ItemsPage_Weapon = "ItemsWeaponPage";
        public static readonly string ItemsPage_Amulet = "ItemsAmuletPage";
        public static readonly string ItemsPage_Boots = "ItemsBootsPage";
        public static readonly string ItemsPage_Helmet = "ItemsHelmetPage";
        /// <summary>
        /// The gem page value uses the plural, "ItemsGemsPage", while the field name is singular.
        /// </summary>
        public static readonly string ItemsPage_Gem = "ItemsGemsPage";

        // Play
        public static readonly string PlayPage = "PlayPage";
        /// <summary>
        /// Play sub-page values drop the underscore, e.g. PlayPage_Campaign is "PlayPageCampaign".
        /// </summary>
        public static readonly string PlayPage_Campaign = "PlayPageCampaign";
        public static readonly string PlayPage_Daily = "PlayPageDaily";
        public static readonly string PlayPage_Quest = "PlayPageQuest";
        public static readonly string PlayPage_Custom = "PlayPageCustom";
        public static readonly string PlayPage_ClaimCustom = "PlayPageClaimCustom";

        // Reward
        public static readonly string RewardPage = "RewardPage";
        public static readonly string RewardPageCardPanel = "RewardPage_CardPanel";
        /// <summary>
        /// The bonus and easy tile ids carry no RewardPage prefix, unlike RewardPageCardPanel's
        /// "RewardPage_CardPanel".
        /// </summary>
        public static readonly string RewardPageBonusTile = "BonusTile";
        public static readonly string EasyPlayTile = "EasyTile";
        /// <summary>
        /// Popup values put "Popup_" first, e.g. "Popup_ItemCompare"; the three Misc popups below
        /// follow the same form.
        /// </summary>
        public static readonly string ItemComparePopup = "Popup_ItemCompare";

        //Misc
        public static readonly string EssencePopup = "Popup_Essences";
        public static readonly string CraftPopup = "Popup_Craft";
        public static readonly string SyncPopup = "Popup_Syncscreen";
    }
}
