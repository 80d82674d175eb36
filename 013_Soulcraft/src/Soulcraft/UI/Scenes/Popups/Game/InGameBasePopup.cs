/*
 * Shared base for the in-game popups that list a run's rewards as a horizontal row of tiles that a
 * gamepad can step through. Subclasses find cardPanel in AssignReferences. Then, in Open, they add
 * their own hint tile, set activeTile and call AddRewardTiles. That method computes experience,
 * soul and gold packages from the current level, builds reward tiles for them and registers the
 * packages with a manager that Tick advances each frame. SelectNextCard and SelectPrevCard move
 * the Active flag along the panel's tiles, keep activeTile in step and scroll the new choice into
 * the centre.
 */
using System;
using Soulcraft.Level;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Engine;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Game
{
    public class InGameBasePopup : BasePopupScene
    {
        protected Delta.UserInterface.Controls.ScrollablePanel cardPanel;
        protected Delta.UserInterface.Controls.Label popupHeader;
        protected Delta.UserInterface.Controls.Label descriptionLabel;

        protected Delta.UserInterface.Controls.Panel characterPanel;
        protected Delta.UserInterface.Controls.Label characterNameLabel;
        protected Delta.UserInterface.Controls.Panel characterExperiencePanel;
        protected Delta.UserInterface.Controls.Panel characterSoulPanel;
        protected Delta.UserInterface.Controls.Panel characterGoldPanel;

        /// <summary>
        /// Each popup has its own manager. It is emptied at the start of each in-level
        /// AddRewardTiles, so reopening does not pile up packages.
        /// </summary>
        PlayerStatPackageManager statPackageManager;

        /// <summary>
        /// The tile that currently holds the Active flag. Subclasses set it in Open, and the card
        /// selection methods change it after deactivating the old one.
        /// </summary>
        protected BaseTile activeTile;
        bool showBooster;

        public InGameBasePopup() : this(false, BasePopupScene.ButtonFlags.GlobalAction) { activeTile = null; }
        public InGameBasePopup(bool constructFromContent, BasePopupScene.ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
        {
            statPackageManager = new PlayerStatPackageManager();
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            // The character sub-panels are looked up only when CharacterPanel exists; otherwise
            // they stay null, and subclasses test them before use.
            characterPanel = GetChild<Delta.UserInterface.Controls.Panel>("CharacterPanel");
            if (characterPanel != null)
            {
                characterNameLabel = characterPanel.GetChild<Delta.UserInterface.Controls.Label>("CharacterName", true);
                characterExperiencePanel = characterPanel.GetChild<Delta.UserInterface.Controls.Panel>("XPPanel", true);
                characterSoulPanel = characterPanel.GetChild<Delta.UserInterface.Controls.Panel>("SoulPanel", true);
                characterGoldPanel = characterPanel.GetChild<Delta.UserInterface.Controls.Panel>("GoldPanel", true);
            }
        }

        /// <summary>
        /// Takes tiles from tileCache and appends them after whatever the caller has already added,
        /// so the caller's hint tile stays first. The result tile depends on the runtime type: a
        /// pause popup gets a Win-style tile with base and bonus amounts, a death or give-up popup
        /// gets a GiveUp-style tile with only the bonuses, and any other subclass gets none.
        /// Essence, gold and item tiles follow in every case.
        /// </summary>
        protected void AddRewardTiles(TileCache<BaseTile> tileCache)
        {
            SoulcraftLevel level = null;
            BasePlayer player = rootScene.Player;
            if (cardPanel != null)
                cardPanel.AutoSelectNewElement = false;

            // Outside a level (the scene viewer shows the popup on its own) there is nothing
            // earned to show.
            if (rootScene != null && rootScene.Player != null && rootScene.Player.ParentLevel != null)
            {
                level = rootScene.Player.ParentLevel;
                // True when the player this popup belongs to is not the level's own player. All
                // earned amounts below are read from level.Player either way.
                bool SouloutPlayer = level.Player != rootScene.Player;
                statPackageManager.ClearStatPackages();

                // A soulout player in a campaign level gets no difficulty bonus. Otherwise the
                // bonus is the level's scale minus one: a scale of 1.5 gives 0.5, and a scale of 1
                // gives 0.
                float dificultyMultiplier = (level.MetaLevel.LevelType == LevelType.Campaign && SouloutPlayer) ? 0f : (level.MetaLevel.GetLevelBonusScales()) - 1f;

                long experienceEarned = (long)level.Player.LevelExperience;
                long soulEarnied = (long)(level.Player.LevelSouls );

                // Half the earned experience, truncated, so 1001 earned gives 500.
                long xpBonus = (long)(experienceEarned * 0.5f);

                long xpToAdd = 0;
                long soulToAdd = 0;

                // In a custom level with a positive multiplier, the player's chosen reward type
                // takes the whole bonus. Take 1000 XP, 200 souls and a multiplier of 0.5: choosing
                // XP gives (1000 + 500) * 0.5 = 750 XP and no souls, and choosing souls gives 200
                // * 0.5 = 100 souls and no XP. Every other case gives the 500 XP half-bonus plus
                // 100 bonus souls.
                if (level.MetaLevel.LevelType == LevelType.Custom && dificultyMultiplier > 0)
                {
                    if (rootScene.Player.CustomBonusSelectionType == RewardType.Xp)
                    {
                        xpToAdd = (long)((experienceEarned + xpBonus) * dificultyMultiplier);
                        soulToAdd = 0;
                    }
                    else
                    {
                        xpToAdd = 0;
                        soulToAdd = (long)(soulEarnied * dificultyMultiplier);
                    }
                }
                else
                {
                    xpToAdd = xpBonus;
                    soulToAdd = (long)(soulEarnied * dificultyMultiplier);
                }

                // The souls shown as the premium amount are the base souls again, not a separate
                // figure.
                long BaseSoulsInt = soulEarnied;

                var xpEarned = new PlayerStatPackage(PlayerStatPackageType.Experience, experienceEarned);
                var soulEarned = new PlayerStatPackage(PlayerStatPackageType.Soul, soulEarnied);
                var soulGoldMemberEarned = new PlayerStatPackage(PlayerStatPackageType.Soul, BaseSoulsInt);
                var xpDificultyEarned = new PlayerStatPackage(PlayerStatPackageType.Experience, xpToAdd);
                var xpGoldMemberEarned = new PlayerStatPackage(PlayerStatPackageType.Experience, xpBonus);
                var soulDificultyEarned = new PlayerStatPackage(PlayerStatPackageType.Soul, soulToAdd);

                // For the pause popup, the XP shown is the earned experience plus the XP bonus
                // package, or plus the half-bonus when XP was the chosen reward. All six packages
                // go to the manager. In a campaign level with 1000 XP, either way this reads 1000
                // + 500 = 1500.
                if (this is InGamePausePopup)
                {
                    LevelRewardTile resultTile = tileCache.Get<LevelRewardTile>();
                    resultTile.RewardDifficulty = level.MetaLevel.Difficulty;
                    resultTile.PlayTime = level.Playtime;
                    resultTile.Style = LevelRewardTile.RewardStyleType.Win;
                    resultTile.IsGoldMember = rootScene.AccountData.Premium;

                    resultTile.StatPackXP = xpEarned;

                    if (rootScene.Player.CustomBonusSelectionType != RewardType.Xp)
                        resultTile.StatPackXP.Total += xpDificultyEarned.Total;
                    else
                        resultTile.StatPackXP.Total += xpGoldMemberEarned.Total;

                    resultTile.StatPackBaseSouls = soulEarned;
                    // The difficulty bonus slot shows the XP package when XP was the chosen reward
                    // and the soul package otherwise, whatever the level type.
                    resultTile.StatPackDifficultyBonus = rootScene.Player.CustomBonusSelectionType == RewardType.Xp ? xpDificultyEarned : soulDificultyEarned;
                    resultTile.StatPackGoldmemberSouls = soulGoldMemberEarned;

                    statPackageManager.AddPlayerStatPackage(xpEarned);
                    statPackageManager.AddPlayerStatPackage(xpDificultyEarned);
                    statPackageManager.AddPlayerStatPackage(soulEarned);
                    statPackageManager.AddPlayerStatPackage(soulDificultyEarned);
                    statPackageManager.AddPlayerStatPackage(soulGoldMemberEarned);
                    statPackageManager.AddPlayerStatPackage(xpGoldMemberEarned);

                    resultTile.Refresh();
                    cardPanel.AddContent(resultTile);
                }

                // Death and give-up popups show only the bonus XP, not the earned amount, and
                // leave the base souls slot unset. They register the four bonus packages without
                // the earned XP and soul packages.
                if (this is InGameDeathPopup || this is InGameGiveUpPopup)
                {
                    LevelRewardTile resultTile = tileCache.Get<LevelRewardTile>();
                    resultTile.RewardDifficulty = level.MetaLevel.Difficulty;
                    resultTile.PlayTime = level.Playtime;
                    resultTile.Style = LevelRewardTile.RewardStyleType.GiveUp;
                    resultTile.IsGoldMember = rootScene.AccountData.Premium;

                    if (rootScene.Player.CustomBonusSelectionType != RewardType.Xp)
                        resultTile.StatPackXP = xpDificultyEarned;
                    else
                        resultTile.StatPackXP = xpGoldMemberEarned;

                    resultTile.StatPackDifficultyBonus = rootScene.Player.CustomBonusSelectionType == RewardType.Xp ? xpDificultyEarned : soulDificultyEarned;
                    resultTile.StatPackGoldmemberSouls = soulGoldMemberEarned;

                    statPackageManager.AddPlayerStatPackage(xpDificultyEarned);
                    statPackageManager.AddPlayerStatPackage(soulDificultyEarned);
                    statPackageManager.AddPlayerStatPackage(soulGoldMemberEarned);
                    statPackageManager.AddPlayerStatPackage(xpGoldMemberEarned);

                    resultTile.Refresh();
                    cardPanel.AddContent(resultTile);
                }

                // The essence tile is added in every in-level case, even when nothing was earned,
                // and it starts inactive so the caller's hint tile keeps the selection.
                EssenceEarnTile essenceTile = tileCache.Get<EssenceEarnTile>();
                essenceTile.EarnedEssences = player.LevelEssences;
                essenceTile.Refresh();
                essenceTile.Active = false;
                cardPanel.AddContent(essenceTile);

                // A gold tile and gold package exist only when the level paid out gold. The tile
                // is tinted gold in both its normal and active materials before the refresh.
                if (player.LevelGold > 0)
                {
                    BonusGoldTile goldTile = tileCache.Get<BonusGoldTile>();

                    Delta.Utilities.Datatypes.AntiHack.SecureLong playerLevelGold = player.LevelGold;
                    var goldEarned = new PlayerStatPackage(PlayerStatPackageType.Gold, playerLevelGold);
                    statPackageManager.AddPlayerStatPackage(goldEarned);

                    goldTile.StatPackageGold = goldEarned;
                    goldTile.IsNoRewardingTile = true;
                    goldTile.Active = false;

                    if (this is InGamePausePopup || playerLevelGold > 0)
                        cardPanel.AddContent(goldTile);

                    goldTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Gold;
                    goldTile.ActiveMaterial.BlendColor = BaseTile.TileColor_Gold;
                    goldTile.Refresh();
                }

                // One tile per reward item, inactive and without a details button.
                foreach (var item in player.LevelItemRewards)
                {
                    BonusRewardItemTile itemTile = tileCache.Get<BonusRewardItemTile>();
                    itemTile.BonusItem = item;
                    itemTile.ShowDetailsButton = false;
                    itemTile.Active = false;
                    itemTile.Refresh();
                    cardPanel.AddContent(itemTile);
                }
            }
        }

        public override void Open()
        {
            base.Open();

            // Set after base.Open, so this setting is the one that holds while the popup is shown.
            if (cardPanel != null)
                cardPanel.UseOverscrolling = false;
        }

        protected override void Tick()
        {
            base.Tick();

            statPackageManager.Tick();
        }

        public override void Draw()
        {
            base.Draw();

            // Draws the gamepad input handler over the popup, only while the popup is visible.
            if (Visible && Program.RootScene != null)
            {
                Program.RootScene.GamepadInputHandler.Draw();
            }
        }

        /// <summary>
        /// Walks the panel's tiles in order. After the first tile found Active, the next inactive
        /// tile becomes active and the walk stops by returning false. With tiles [hint (active),
        /// essence, gold] the essence tile is chosen; when the active tile is last, nothing
        /// changes.
        /// </summary>
        public override void SelectNextCard()
        {
            if (cardPanel != null)
            {
                bool foundOld = false;
                cardPanel.ForEachContentElement((element) =>
                {
                    var tile = element as BaseTile;

                    if (tile != null)
                    {
                        if (tile.Active)
                        {
                            foundOld = true;
                        }
                        else
                        {
                            if (foundOld)
                            {
                                activeTile.Active = false;
                                tile.Active = true;
                                activeTile = tile;
                                ScrollToActiveTile();
                                return false;
                            }
                        }
                    }

                    return true;
                });
            }
        }

        /// <summary>
        /// Remembers the last Selectable tile met before activeTile. On reaching activeTile, it
        /// moves the selection to that tile and stops. With [hint, essence (active)] the hint
        /// becomes active. When activeTile is first, prevTile stays null and the scroll is reset
        /// below.
        /// </summary>
        public override void SelectPrevCard()
        {
            if (cardPanel != null)
            {
                bool foundOld = false;
                BaseTile prevTile = null;

                cardPanel.ForEachContentElement((element) =>
                {
                    var tile = element as BaseTile;

                    if (tile != null)
                    {
                        if (tile == activeTile)
                        {
                            foundOld = true;
                        }
                        else if (tile.Selectable)
                        {
                            prevTile = tile;
                        }

                        if (foundOld)
                        {
                            if (prevTile != null)
                            {
                                activeTile.Active = false;
                                prevTile.Active = true;
                                activeTile = prevTile;
                                ScrollToActiveTile();
                            }
                            return false;
                        }
                    }

                    return true;
                });

                if (prevTile == null)
                {
                    // If we couldn't find a prev tile, it means we're going before the first card
                    // Force an update since the control might have set scrolling to target position
                    // and we just want to force it to now.
                    cardPanel.ForcePanelUpdate();
                    cardPanel.ScrollPosition = 0;
                }
            }
        }

        private void ScrollToActiveTile()
        {
            if (activeTile != null)
            {
                // Centres the tile in the panel, using Margin.Left as its offset in the row, and
                // clamps at zero so the row never scrolls before its start. A tile at 600 with
                // width 200 in an 800-wide panel gives 600 + 100 - 400 = 300; a tile at 100 gives
                // -200, which is clamped to 0.
                float scrollPosition = Math.Max(0.0f, activeTile.Margin.Left + activeTile.Size.WidthHalf - cardPanel.DrawArea.Width * 0.5f);
                cardPanel.ScrollTo(scrollPosition);
            }
        }
    }
}
