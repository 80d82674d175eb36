/*
 * Identifiers for the tutorials and for each step inside them. MenuTutorialState holds several
 * step sequences in separate number ranges: a consecutive one from 1 to 46, a staged one in
 * hundreds from 100 to 400 and a block from 500 to 550. Code that compares or stores these values
 * depends on the fixed numbers, not on member order, so each value must stay as written.
 */
namespace Soulcraft.UI.Notifications.Tutorial
{
    #region enums#
    /// <summary>
    /// Consecutive values from 0 to 7. This Initial (0) is not the same number as
    /// MenuTutorialState.Initial (500).
    /// </summary>
    public enum DynamicTutorialId
    {
        Initial                             = 0,
        Movement                            = 1,
        Potion                              = 2,
        Item                                = 3,
        Elixir                              = 4,
        Social                              = 5,
        Shapes                              = 6,
        SpecialEnemies                      = 7
    }

    /// <summary>
    /// Finished is 0, so a default-initialized state reads as finished. Values 1 to 46 form one
    /// sequence without gaps in which InGame steps alternate with menu steps and their
    /// Menu..._Action sub-steps.
    /// </summary>
    public enum MenuTutorialState
    {
        Finished                            = 0,
        InGameMoveAttack                    = 1,
        MenuChest                           = 2,
        MenuChest_Open                      = 3,
        MenuChest_Continue                  = 4,
        InGameBlueArrow                     = 5,
        MenuUpgrade                         = 6,
        MenuUpgrade_SelectWeapon            = 7,
        MenuUpgrade_PressUpgrade            = 8,
        MenuUpgrade_UpgradeWeapon           = 9,
        MenuUpgrade_Back                    = 10,
        MenuUpgrade_Continue                = 11,
        InGameUsePotion                     = 12,
        MenuArmorAmulett                    = 13,
        MenuArmorAmulett_SelectShockSkill   = 14,
        MenuArmorAmulett_BuyShockSkill      = 15,
        MenuArmorAmulett_ContinueToAmulet   = 16,
        MenuArmorAmulett_SelectAmulett      = 17,
        MenuArmorAmulett_BuyAmulett         = 18,
        MenuArmorAmulett_Continue           = 19,
        InGameArmorSkill                    = 20,
        MenuWeaponSkill                     = 21,
        MenuWeaponSkill_SelectSmashSkill    = 22,
        MenuWeaponSkill_BuySmashSkill       = 23,
        MenuWeaponSkill_Continue            = 24,
        InGameHellgate                      = 25,
        MenuMoveSkill                       = 26,
        MenuMoveSkill_SelectMoveSkill       = 27,
        MenuMoveSkill_BuyMoveSkill          = 28,
        MenuMoveSkill_ContinueToBoots       = 29,
        MenuMoveSkill_RefreshBootsShop      = 30,
        MenuMoveSkill_SelectBoots           = 31,
        MenuMoveSkill_BuyBoots              = 32,
        MenuMoveSkill_Continue              = 33,
        InGameMoveSkill                     = 34,
        MenuPotionMagicSkill                = 35,
        MenuPotionMagicSkill_SelectPotion   = 36,
        MenuPotionMagicSkill_BuyPotion      = 37,
        MenuPotionMagicSkill_ContinueToMagicSkill   = 38,
        MenuPotionMagicSkill_SelectMagicSkill       = 39,
        MenuPotionMagicSkill_BuyMagicSkill          = 40,
        MenuPotionMagicSkill_Continue               = 41,
        InGameMagicSkill                    = 42,
        MenuSariel                          = 43,
        MenuSariel_ContinueToGoldShop       = 44,
        MenuSariel_ClaimFreeGold            = 45,
        MenuCharacterName                   = 46,

        /// <summary>
        /// A second flow numbers each stage in hundreds: InGameN is N times 100 and the menu steps
        /// after it count up from N times 100 plus 1. For example, InGame2 is 200 and
        /// Menu2_PressUpgrade is 203. InGame4 at 400 has no menu steps after it.
        /// </summary>
        InGame1                             = 100,
        Menu1_SwitchToCharacterPage         = 101,
        Menu1_RenameCharacter               = 102,
        Menu1_SwitchToWeaponPage            = 103,
        Menu1_PressRefresh                  = 104,
        Menu1_Refreshing                    = 105,
        Menu1_BuyWeapon                     = 106,
        InGame2                             = 200,
        Menu2_SwitchToWeaponPage            = 201,
        Menu2_OpenUpgradePopup              = 202,
        Menu2_PressUpgrade                  = 203,
        Menu2_OpenEssencePopup              = 204,
        Menu2_PressCraft                    = 205,
        Menu2_OpenCraftPopup                = 206,
        Menu2_PressAcceptCraft              = 207,
        InGame3                             = 300,
        Menu3_SwitchToPotionPage            = 301,
        Menu3_BuyPotion                     = 302,
        Menu3_SwitchToMagicPage             = 303,
        Menu3_BuyMagicSkill                 = 304,
        InGame4                             = 400,

        /// <summary>
        /// A third flow starts at 500 and opens blocks in steps of ten: 510, 520, 530 and 540. The
        /// actions in a block mostly follow one apart, for example Single_SwitchToBootsPage 530
        /// then Single_RefreshBoots 531. Single_RenameCharacter sits at 525, and Single_Finished
        /// closes the flow at 550.
        /// </summary>
        Initial                             = 500,
        Initial_Level                       = 510,
        Single_SwitchToCharacterPage        = 520,
        Single_RenameCharacter              = 525,
        Single_SwitchToBootsPage            = 530,
        Single_RefreshBoots                 = 531,
        Single_Refreshing                   = 532,
        Single_BuyBoots                     = 533,
        Single_SwitchToWeaponsPage          = 540,
        Single_OpenEssencePopup             = 541,
        Single_PressCraft                   = 542,
        Single_OpenCraftPopup               = 543,
        Single_PressAcceptCraft             = 544,
        Single_Finished                     = 550
    }

    /// <summary>
    /// Steps of the social tutorial (DynamicTutorialId.Social) that the defence pages check.
    /// </summary>
    public enum SocialTutorialState
    {
        /// <summary>
        /// Numbering starts at 3 and no member has a lower value, so steps 0 to 2 of that tutorial
        /// have no name here.
        /// </summary>
        PurchaseDefenseCard                 = 3,
        DefenderPurchased                   = 4
    }
    #endregion enums
}
