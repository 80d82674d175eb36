/*
 * Builds a page of tiles: a hint tile first, then, for each achievement API type that
 * AchievementManager reports, one achievement tile and four leaderboard tiles. Open rebuilds this
 * list, and the hint tile starts active. Whenever the active tile changes, all four bar buttons
 * are hidden, and the first returns as a Detail button only for achievement or leaderboard tiles.
 * Clicking that button opens the overlay of the active tile.
 */
using System;
using Android.Views;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using OpenTK;
using Delta.UserInterface.Controls;
using Soulcraft.UI.Buttons;
using Soulcraft.Engine.Achievements;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    [UICache]
    [HideFromEditor]
    public class SarielAchievementPage : BaseSubPage
    {
        /// <summary>
        /// The parameterless form passes false to the base constructor.
        /// </summary>
        public SarielAchievementPage() : this(false)
        { }

        public SarielAchievementPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "CardPanel";
            TitleIdentifier = "tab_sariel_achievement";
        }

        public override void Open()
        {
            base.Open();

            UpdatePageContent();
        }

        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            BaseTile activeTile = null;
            // Tiles now in cardPanel are moved into this cache, and each Get call takes a tile of
            // the requested type from it.
            var cardPageTileCache = new TileCache<BaseTile>();
            cardPageTileCache.MoveFromScrollablePanel(cardPanel);

            var hintTile = cardPageTileCache.Get<HintTile>();
            hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_achievement");
            hintTile.ShowDetailsButton = false;
            cardPanel.AddContent(hintTile);
            activeTile = hintTile;

            // Each type adds five tiles. With two types, the panel holds 1 + 2 × 5 = 11 tiles, the
            // hint tile included.
            var types = AchievementManager.GetAvailableAchievementAPITypes();
            foreach (var type in types)
            {
                var acTile = cardPageTileCache.Get<AchievementTypeTile>();
                acTile.Type = type;
                acTile.Refresh();
                cardPanel.AddContent(acTile);

                // The same variable is reused for the four leaderboard tiles. Each gets its own
                // tile from the cache, is given the type and a leaderboard id, and is refreshed
                // before it is added.
                var tile = cardPageTileCache.Get<LeaderboardTypeTile>();
                tile.Type = type;
                tile.LeaderboardId = SoulcraftLeaderboard.HighestCharacterLevel;
                tile.Refresh();
                cardPanel.AddContent(tile);
                
                tile = cardPageTileCache.Get<LeaderboardTypeTile>();
                tile.Type = type;
                tile.LeaderboardId = SoulcraftLeaderboard.MostSoulsCollected;
                tile.Refresh();
                cardPanel.AddContent(tile);
                
                tile = cardPageTileCache.Get<LeaderboardTypeTile>();
                tile.Type = type;
                tile.LeaderboardId = SoulcraftLeaderboard.MostTimePLayed;
                tile.Refresh();
                cardPanel.AddContent(tile);
                
                tile = cardPageTileCache.Get<LeaderboardTypeTile>();
                tile.Type = type;
                tile.LeaderboardId = SoulcraftLeaderboard.EnemiesKilled;
                tile.Refresh();
                cardPanel.AddContent(tile);
            }

            // This local always holds the hint tile, so the hint tile is selected after every
            // rebuild.
            if (activeTile != null)
                SetActiveTile(activeTile);
        }

        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            // All four buttons are hidden first, so a hint tile or any other tile type leaves the
            // bar empty.
            buttonBar[0].Visible = false;
            buttonBar[1].Visible = false;
            buttonBar[2].Visible = false;
            buttonBar[3].Visible = false;

            if (activeTile is AchievementTypeTile || activeTile is LeaderboardTypeTile)
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail);
        }

        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            if (sender is ActionButton actionButton)
            {
                // Only the Detail state is handled. Any other state does nothing beyond the base
                // handler.
                switch (actionButton.ActionState)
                {
                    case ActionButtonState.Detail:
                        if (activeTile is AchievementTypeTile achievementTypeTile)
                            (activeTile as AchievementTypeTile)!.ShowOverlay();
                        else if (activeTile is LeaderboardTypeTile typeTile)
                            (activeTile as LeaderboardTypeTile)!.ShowOverlay();
                        break;
                }
            }
        }
    }
}
