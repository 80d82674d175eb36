/*
 * Fills a scrollable card panel with a hint tile followed by one tile per visible progress entry
 * that the player's next level passes, and drives a single detail button from the selected tile.
 * Open rebuilds the panel by reusing tiles already in it. ActiveTileChanged shows the button as a
 * Detail action only while an UnlockTile is active. Button1Clicked then opens that tile's details
 * popup.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.UI.Tiles;
    using Soulcraft.Progress;
    using System.Collections.Generic;
    using Delta.Utilities.Datatypes.AntiHack;
    using Entities.Units.Player;

    [HideFromEditor]
    [UICache]
    public class PlayUnlocksPage : BaseSubPage
    {
        public PlayUnlocksPage() : this(false)
        {
        }

        /// <summary>
        /// The base constructor receives constructFromContent, and the page content is named
        /// "CardPanel".
        /// </summary>
        public PlayUnlocksPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "CardPanel";
            TitleIdentifier = "tab_play2";
        }

        public override void Open()
        {
            base.Open();

            // The cached flag is cleared together with the panel setting so both keep the same
            // no-overscroll value.
            cardPanel.UseOverscrolling = false;
            this.cacheUseCardOverscrolling = false;

            BasePlayer player = Program.RootScene.Player;
            // Without a player the method stops after base.Open, so no hint or unlock tiles are
            // added.
            if (player == null)
            {
                return;
            }

            // Tiles already in cardPanel are moved into the cache, so reopening the page reuses
            // them through Get instead of building new ones.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            HintTile hintTile = tileCache.Get<HintTile>();
            hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_play_unlock");
            hintTile.SarielsPopupHeaderText = Localization.Get("popuphead_play_unlock");
            hintTile.SarielsPopupLongText = Localization.Get("popuptext_play_unlock");

            // The hint tile is added before any unlock tile, so it always sits first in the panel.
            cardPanel.AddContent(hintTile);

            List<KeyValuePair<int, BaseTile>> unlockTiles = new List<KeyValuePair<int, BaseTile>>();

            List<ProgressData> progressData = new List<ProgressData>();
            // Null entries and entries whose Show is false are skipped before sorting.
            for (int i = 0; i < ProgressManager.Instance.Count; ++i)
            {
                ProgressData data = ProgressManager.Instance.GetProgressData(i);
                if (data == null || !data.Show)
                {
                    continue;
                }

                progressData.Add(data);
            }

            progressData.Sort(new ProgressDataComparer());

            for (int i = progressData.Count - 1; i >= 0; --i)
            {
                ProgressData data = progressData[i];
                // Unlocked is given the level after the player's current one; for example, at
                // level 4 it is called with 5.
                if (!data.Unlocked(player.Level + 1))
                {
                    continue;
                }

                UnlockTile unlockTile;
                unlockTile = tileCache.Get<UnlockTile>();
                unlockTile.ProgressData = data;
                unlockTiles.Add(new KeyValuePair<int, BaseTile>(data.RequiredLevel, unlockTile));
            }

            // This sorts by RequiredLevel, highest first, so entries requiring 5 and 3 show as 5
            // then 3. List.Sort is not stable, so equal levels keep no set order.
            unlockTiles.Sort((first, second) => second.Key.CompareTo(first.Key));
            foreach (KeyValuePair<int, BaseTile> unlockTile in unlockTiles)
            {
                cardPanel.AddContent(unlockTile.Value);
            }

            // The hint tile starts selected, which leaves the detail button hidden.
            SetActiveTile(hintTile);
        }

        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            // The button is hidden on every change and is shown again only for an UnlockTile.
            buttonBar[0].Visible = false;
            if (active is UnlockTile)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail, (SecureLong)0L, false);
            }
        }

        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                switch (button.ActionState)
                {
                    case ActionButtonState.Detail:
                        // Without an active tile, a Detail click does nothing.
                        if (activeTile != null)
                        {
                            if (activeTile is UnlockTile)
                            {
                                (activeTile as UnlockTile).OpenDetailsPopup();
                            }
                            else if (activeTile is UnlockDifficultyTile)
                            {
                                (activeTile as UnlockDifficultyTile).OpenDetailsPopup();
                            }
                        }
                        break;
                }
            }
        }
    }
}
