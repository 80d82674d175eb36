/*
 * Shows a multiplayer page in one of two modes, either to host a game for a level picked on the
 * parent PlayPage or to join games found on the network. Open chooses the mode from the parent's
 * selections, then UpdatePageContent moves the current tiles into a cache and rebuilds the card
 * panel through SetupPageAsHost or SetupPageAsClient. In client mode a GameFinder query stores a
 * sorted game list in updateGameList only when it differs from gameList. Tick then swaps that list
 * in and rebuilds the tiles, and starts a new query once RefreshTimeMS has passed since the last
 * one. Button 4 starts or joins the session of the active tile, and button 1 drops the level
 * selections and switches to client mode.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    using System.Collections.Generic;

    using BralaVan;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.UserInterface.Scenes;
    using Delta.Utilities.Helpers.Preloading;

    using Soulcraft.Engine;
    using Delta.Utilities.Datatypes.AntiHack;
    using Soulcraft.Multiplayer;
    using Soulcraft.Multiplayer.Session;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.UI.Tiles;

    /// <summary>
    /// A subpage to host or start games.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class PlayMultiplayerPage : BaseSubPage
    {
        /// <summary>
        /// The time after of no query request the page sends a new query.
        /// </summary>
        private const int RefreshTimeMS = 10000;

        /// <summary>
        /// The wait time to wait for server reactions.
        /// </summary>
        private const int WaitTimeMS = 2500;

        /// <summary>
        /// The game finder.
        /// </summary>
        private GameFinder finder;

        /// <summary>
        /// The game list to show.
        /// </summary>
        private List<GameData> gameList;

        /// <summary>
        /// The new game list to show.
        /// </summary>
        private List<GameData> updateGameList;

        /// <summary>
        /// The moment (in Milliseconds) when the last query was triggered.
        /// </summary>
        private long lastQueryTime;

        /// <summary>
        /// A value indicating whether we are in hosting mode.
        /// </summary>
        private bool isInHostingMode;

        /// <summary>
        /// Initializes a new instance of the PlayMultiplayerPage class.
        /// </summary>
        public PlayMultiplayerPage()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PlayMultiplayerPage class.
        /// </summary>
        /// <param name="constructFromContent">
        /// A value to indicate whether we're just constructing from content.
        /// </param>
        public PlayMultiplayerPage(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "CardPanel";

            this.TitleIdentifier = "tab_play6";
            this.gameList = new List<GameData>();
            this.updateGameList = null;
        }

        /// <inheritdoc/>
        public override void Open()
        {
            base.Open();

            // A selected campaign level or multiplayer level means the player came here to host
            // that level; with neither selected the page lists games to join.
            this.isInHostingMode = (this.ParentPage as PlayPage).SelectedCampaignLevel != null ||
                (this.ParentPage as PlayPage).SelectedMultiplayerLevel != null;

            // Overscrolling is turned off both on the card panel and in the cached flag the base
            // page keeps.
            this.cardPanel.UseOverscrolling = false;
            this.cacheUseCardOverscrolling = false;

            // Buttons 3 (play) and 0 (refresh) start hidden. Later, only host mode shows button 0,
            // and only an active session tile shows button 3.
            if (this.buttonBar[3] != null)
            {
                this.buttonBar[3].Visible = false;
                Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Play, (SecureLong)0L, false);
            }

            if (this.buttonBar[0] != null)
            {
                this.buttonBar[0].Visible = false;
                Program.RootScene.SetupButton(this.buttonBar[0],  ActionButtonState.Refresh, (SecureLong)0L, true);
            }

            this.UpdatePageContent();
        }

        /// <inheritdoc/>
        public override void Close()
        {
            // The finder is only created by the first client-mode query, so it can still be null
            // when only host mode was used.
            if (this.finder != null)
            {
                this.finder.Dispose();
            }

            base.Close();
        }

        /// <inheritdoc/>
        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            // The existing tiles are moved out of the panel into this cache, and the setup methods
            // take their tiles from it with Get before adding them back.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(this.cardPanel);

            if (this.isInHostingMode)
            {
                this.SetupPageAsHost(tileCache);
            }
            else
            {
                this.SetupPageAsClient(tileCache);
            }
        }

        /// <summary>
        /// Setup the page as host.
        /// </summary>
        /// <param name="tileCache">The tile cache.</param>
        private void SetupPageAsHost(TileCache<BaseTile> tileCache)
        {
            // Add default text tile
            {
                HintTile hintTile = tileCache.Get<HintTile>();
                hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_host_multiplayer");
                hintTile.SarielsPopupHeaderText = Localization.Get("popuphead_host_multiplayer");
                hintTile.SarielsPopupLongText = Localization.Get("popuptext_host_multiplayer");
                this.cardPanel.AddContent(hintTile);
            }

            PlayPage palyPage = this.ParentPage as PlayPage;

            // Add ingame elements
            if (palyPage.SelectedCampaignLevel != null)
            {
                CampaignTile tile = tileCache.Get<CampaignTile>();
                tile.CampaignLevel = palyPage.SelectedCampaignLevel;
                tile.Refresh();
                this.cardPanel.AddContent(tile);
            }
            else
            {
                // The quest tile is filled from the selected multiplayer level's location, level
                // id and difficulty values.
                Soulcraft.Level.MetaLevel level = palyPage.SelectedMultiplayerLevel;
                QuestTile tile = tileCache.Get<QuestTile>();
                tile.LocationId = level.LocationId;
                tile.LevelId = level.LevelId;
                tile.DifficultyLevel = level.DifficultyLevel;
                tile.Difficulty = level.Difficulty;
                tile.Refresh();
                this.cardPanel.AddContent(tile);
            }

            // Add tile for local game
            {
                // The local session host tile is made active so that a startable tile is selected
                // from the start, which lets ActiveTileChanged show button 3.
                SessionHostTile sessionTileHost = tileCache.Get<SessionHostTile>();
                sessionTileHost.IsOnlineSession = false;
                this.cardPanel.AddContent(sessionTileHost);
                this.SetActiveTile(sessionTileHost);

            }

            // Add tile for online game
            {
                // A second host tile of the same type offers the online session and is left
                // inactive.
                SessionHostTile sessionTileHost = tileCache.Get<SessionHostTile>();
                sessionTileHost.IsOnlineSession = true;
                this.cardPanel.AddContent(sessionTileHost);
            }

            // Button 0 is shown with the refresh label only in host mode; SetupPageAsClient hides
            // it again.
            this.buttonBar[0].Visible = true;
            this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_refresh_multiplayer");
        }

        /// <summary>
        /// Setup the page as client.
        /// </summary>
        /// <param name="tileCache">The tile cache.</param>
        private void SetupPageAsClient(TileCache<BaseTile> tileCache)
        {
            // This stays null when gameList is empty, and then SetActiveTile receives null.
            BaseTile firstTile = null;

            // Add default text tile
            {
                HintTile hintTile = tileCache.Get<HintTile>();
                hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_play_multiplayer1");
                hintTile.SarielsPopupHeaderText = Localization.Get("popuphead_play_multiplayer1");
                hintTile.SarielsPopupLongText = Localization.Get("popuptext_play_multiplayer1");
                this.cardPanel.AddContent(hintTile);
            }

            // Add game tiles
            foreach (var game in this.gameList)
            {
                SessionTile tile = tileCache.Get<SessionTile>();
                tile.Game = game;
                this.cardPanel.AddContent(tile);

                if (firstTile == null)
                {
                    firstTile = tile;
                }
            }

            // Add final default text tile
            {
                HintTile hintTile = tileCache.Get<HintTile>();
                hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_play_multiplayer2");
                hintTile.SarielsPopupHeaderText = Localization.Get("popuphead_play_multiplayer2");
                hintTile.SarielsPopupLongText = Localization.Get("popuptext_play_multiplayer2");
                this.cardPanel.AddContent(hintTile);
            }

            // The first game tile becomes active, so with at least one game found, button 3 is
            // shown for it.
            this.SetActiveTile(firstTile);

            this.buttonBar[0].Visible = false;

            // Every client rebuild starts a new query and resets lastQueryTime, including the
            // rebuilds Tick triggers when a new list arrives.
            this.StartOpenGameQuery();
        }

        /// <inheritdoc />
        protected override void Tick()
        {
            base.Tick();

            if (!this.isInHostingMode)
            {
                // updateGameList is the handoff from the query callback. It is cleared right after
                // being taken so each new list causes exactly one rebuild.
                if (this.updateGameList != null)
                {
                    this.gameList = this.updateGameList;
                    this.updateGameList = null;
                    // The rebuild runs inside the callback passed to SwitchTiles instead of
                    // immediately.
                    this.SwitchTiles(() =>
                    {
                        this.UpdatePageContent();
                    });
                }

                // Example: with lastQueryTime at 5000 ms, a Tick at 15001 ms gives 10001 > 10000
                // and starts a new query. A Tick at exactly 15000 ms does not.
                if (Time.Milliseconds - this.lastQueryTime > RefreshTimeMS)
                {
                    this.StartOpenGameQuery();
                }
            }
        }

        /// <summary>
        /// Starts a query to get the open games.
        /// </summary>
        private void StartOpenGameQuery()
        {
            // The time is taken when the query starts, not when results arrive, so the refresh
            // interval counts from the start of each query.
            this.lastQueryTime = Time.Milliseconds;
            if (this.finder == null)
            {
                // The finder is created on the first query and kept in the field for later
                // queries.
                this.finder = new GameFinder(MultiplayerSystem.BroadcastQueryBytes, MultiplayerSystem.BroadcastResultBytes, 2013, 2014);
            }

            // The callback is registered together with WaitTimeMS as the time given for servers to
            // answer.
            this.finder.QueryServers(
                delegate
                {
                    var newList = this.finder.GetGameList();
                    // Sorting gives both lists the same order, so the index-by-index comparison
                    // below only detects real changes.
                    newList.Sort();
                    
                    // An update is assumed unless the lists match. Example: old [A, B] and new [A,
                    // B, C] differ in count, so the list is stored. Old [A, B] and new [A, C]
                    // differ at index 1, so the list is also stored. In hosting mode every result
                    // is stored, but Tick only uses it in client mode.
                    bool needUpdate = true;
                    if (!this.isInHostingMode)
                    {
                        if (this.gameList.Count == newList.Count)
                        {
                            needUpdate = false;
                            for (int i = 0; i < this.gameList.Count; i++)
                            {
                                if (!this.gameList[i].Equals(newList[i]))
                                {
                                    needUpdate = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (needUpdate)
                    {
                        this.updateGameList = newList;
                    }
                },
                WaitTimeMS);
        }

        /// <inheritdoc />
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            // The play button is only available while a host tile or a joinable session tile is
            // active.
            if (this.activeTile is SessionHostTile || this.activeTile is SessionTile)
            {
                this.buttonBar[3].Visible = true;
            }
            else
            {
                this.buttonBar[3].Visible = false;
            }
        }

        /// <inheritdoc />
        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            // Clearing both selections and the flag turns the page into client mode. The rebuild
            // then lists found games and starts querying.
            PlayPage palyPage = this.ParentPage as PlayPage;
            palyPage.SelectedCampaignLevel = null;
            palyPage.SelectedMultiplayerLevel = null;
            this.isInHostingMode = false;
            this.UpdatePageContent();
            return;
        }

        /// <inheritdoc />
        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);

            if (this.isInHostingMode)
            {
                // In host mode the active host tile starts its session with both selections, one
                // of which may be null.
                SessionHostTile tile = this.activeTile as SessionHostTile;
                if (tile != null)
                {
                    PlayPage palyPage = this.ParentPage as PlayPage;
                    tile.StartSession(palyPage.SelectedMultiplayerLevel, palyPage.SelectedCampaignLevel);
                }
            }
            else
            {
                // In client mode the active session tile connects. Button 3 is then hidden until
                // ActiveTileChanged runs again.
                SessionTile tile = this.activeTile as SessionTile;
                if (tile != null)
                {
                    tile.Connect();
                    this.buttonBar[3].Visible = false;
                }
            }
        }
    }
}
