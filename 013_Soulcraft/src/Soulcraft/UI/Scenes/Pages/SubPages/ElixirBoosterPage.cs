/*
 * Builds the booster sub-page of the elixir screen and handles its single purchase button. Each
 * UpdatePageContent call empties the card panel into a tile cache and refills it. It adds a hint
 * tile, then either the free daily win tile or the currently active booster, then four priced
 * booster tiles, and finally selects the free or active booster tile. ActiveTileChanged configures
 * button 0 from whichever tile is selected. Button1Clicked acts on that same tile and then
 * rebuilds the page, so tile and button states re-read the account data after a purchase or claim.
 */
using System.Linq;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.I18n;
using Soulcraft.Booster;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    [HideFromEditor]
    [UICache]
    /// <summary>
    /// The page will show the player booster tiles and more.
    /// </summary>
    public class ElixirBoosterPage : BaseSubPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElixirBoosterPage"/> class.
        /// </summary>
        public ElixirBoosterPage()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElixirBoosterPage"/> class.
        /// </summary>
        /// <param name="constructFromContent">if set to <c>true</c> the control will be constructed from content. 
        /// Important for object editors. Default: false.</param>
        public ElixirBoosterPage(bool constructFromContent)
            : base(constructFromContent)
        {
            // The constructors only configure the page; no tiles exist until Open calls
            // UpdatePageContent.
            contentName = "CardPanel";
            TitleIdentifier = "tab_elixirs2";
            BaseElement.HookManager.RegisterElement(UIElementIdentifier.ElixirPage_Booster, this);
        }

        /// <summary>
        /// Open the page;
        /// </summary>
        public override void Open()
        {
            base.Open();
            // Rebuilding on every open picks up account state that changed while the page was
            // closed, such as ActiveBooster or IsFreeDailyBoosterClaimed.
            UpdatePageContent();
        }

        /// <summary>
        /// Handles the ActiveTileChanged event of the cardPanel control.
        /// </summary>
        /// <param name="active">The active.</param>
        /// <param name="wasActive">The was active.</param>
        /// <param name="changedOnAdding">if set to <c>true</c> [changed on adding].</param>
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive,
                                                         bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            BoosterTile boosterTile = active as BoosterTile;
            BoosterActiveTile boosterActiveTile = active as BoosterActiveTile;
            FreeWinTile freeWinTile = active as FreeWinTile;

            // Button 0 is hidden first, so tiles with no purchase action, such as the hint tile or
            // the active-booster tile, leave it hidden; only the two branches below configure it.
            buttonBar[0].Visible = false;

            if (boosterTile != null)
            {
                // The price comes from the selected tile's own booster, so each priced tile shows
                // its own cost on the button.
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, boosterTile.Booster.GoldPrice);

                // While the account has an active booster the gold button stays disabled, so no
                // second booster can be bought over the running one.
                if (rootScene.AccountData.ActiveBooster != null && rootScene.AccountData.ActiveBooster.IsActive)
                {
                    buttonBar[0].Enable = false;
                }
            }
            else if (freeWinTile != null)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0);
                // The free tile's button is enabled only until the daily free booster has been
                // claimed.
                buttonBar[0].Enable = !rootScene.AccountData.IsFreeDailyBoosterClaimed;
            }
        }

        /// <summary>
        /// Updates the booster tiles.
        /// </summary>
        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            buttonBar[3].Visible = true;

            // The panel's current tiles are moved into a cache, and the panel is then refilled
            // from it in the order of the AddContent calls below.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            HintTile pageHint = tileCache.Get<HintTile>();
            pageHint.SarielsHintText = Localization.Get("tilecontent_sariel_boosters");
            pageHint.SarielsPopupHeaderText = Localization.Get("popuphead_elixirs");
            pageHint.SarielsPopupLongText = Localization.Get("popuptext_elixirs");
            cardPanel.AddContent(pageHint);
            
            WinBooster winBooster1 = new WinBooster(1, 0); // Do this for free
            WinBooster winBooster2 = new WinBooster(10, 250);
            WinBooster winBooster3 = new WinBooster(30, 650);

            // The second time booster's duration value is three times the first: 259200000 = 3 ×
            // 86400000.
            TimeBooster timeBooster1 = new TimeBooster(86400000L, 250);
            TimeBooster timeBooster2 = new TimeBooster(259200000L, 650);

            BoosterTile boosterTile = null;
            BoosterActiveTile boosterActiveTile = null;
            FreeWinTile freeTile = null;
            BaseTile firstTile = null;

            // A null or inactive ActiveBooster offers the free daily win tile, locked once
            // claimed; otherwise that slot shows the running booster, so exactly one of the two
            // appears.
            if (Program.RootScene.AccountData.ActiveBooster == null || 
                !Program.RootScene.AccountData.ActiveBooster.IsActive)
            {
                freeTile = tileCache.Get<FreeWinTile>();
                freeTile.IsLocked = Program.RootScene.AccountData.IsFreeDailyBoosterClaimed;
                freeTile.Refresh();
                cardPanel.AddContent(freeTile);

                if (firstTile == null)
                {
                    firstTile = freeTile;
                }
            }
            else
            {
                boosterActiveTile = tileCache.Get<BoosterActiveTile>();
                boosterActiveTile.Booster = Program.RootScene.AccountData.ActiveBooster;
                cardPanel.AddContent(boosterActiveTile);

                if (firstTile == null)
                {
                    firstTile = boosterActiveTile;
                }
            }

            boosterTile = tileCache.Get<BoosterTile>();
            boosterTile.Booster = winBooster2;
            cardPanel.AddContent(boosterTile);

            if (firstTile == null)
            {
                firstTile = boosterTile;
            }

            boosterTile = tileCache.Get<BoosterTile>();
            boosterTile.Booster = winBooster3;
            cardPanel.AddContent(boosterTile);

            boosterTile = tileCache.Get<BoosterTile>();
            boosterTile.Booster = timeBooster1;
            cardPanel.AddContent(boosterTile);

            boosterTile = tileCache.Get<BoosterTile>();
            boosterTile.Booster = timeBooster2;
            cardPanel.AddContent(boosterTile);

            // firstTile is the free tile or the active booster tile here, so a rebuild never
            // leaves the hint tile selected.
            if (firstTile != null)
            {
                SetActiveTile(firstTile);
            }
        }

        /// <summary>
        /// Button1 labeled button was clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            // Any selected tile other than a priced booster or the free tile matches neither cast,
            // and the click then only rebuilds the page.
            BoosterTile boosterTile = activeTile as BoosterTile;
            FreeWinTile freeWinTile = activeTile as FreeWinTile;

            if (boosterTile != null)
            {
                boosterTile.BuyForGold();
            }
            else if (freeWinTile != null)
            {
                freeWinTile.ClaimFreeWinBooster();
            }

            // Rebuilding re-reads ActiveBooster and IsFreeDailyBoosterClaimed, so a purchase or
            // claim that changed them is reflected, and the selection returns to the first tile.
            UpdatePageContent();
        }
    }
}
