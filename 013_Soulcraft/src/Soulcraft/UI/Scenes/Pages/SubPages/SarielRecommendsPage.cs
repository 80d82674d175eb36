/*
 * Builds and runs a page of purchase and crafting recommendations. RecommendationHelper supplies a
 * list of tiles and a receipt of their costs, which are laid out under a header tile in the card
 * panel, with a receipt tile while the offer is open. UpdateRecommendationStates simulates
 * spending the player's gold, souls and essences across the tiles in list order, refreshes each
 * tile, and derives an item-category and an elixir-category state that set pageState. SetupButtons
 * reads pageState and the active tile's type to configure the four action buttons. The click
 * handlers execute one recommendation or accept them all, then either rebuild the page or rerun
 * the state pass and SetupButtons. The receipt, the tile list and the two category states are
 * shared fields, so the state pass must run before SetupButtons for the buttons to match current
 * affordability.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Helpers;
using Soulcraft.Helpers.Recommendations;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using System.Collections.Generic;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// Sub page showing recommendation tiles in the card panel; pageState records whether the offer
    /// is still open, has been taken, or cannot be met in either category.
    /// </summary>
    [UICache]
    public class SarielRecommendsPage : BaseSubPage
    {
        /// <summary>
        /// Identifier set on the receipt tile so that CheckReceipt can find that same tile again in
        /// the card panel through GetContent.
        /// </summary>
        private const string ReceiptIdentifier = "recommendationReceipt";

        // Fields -------------------------------------------------------------
        private List<BaseTile> recommendationTiles;
        /// <summary>
        /// Starts as Default, is recomputed at the end of every UpdateRecommendationStates call and
        /// is set to Accepted by Button4Clicked after a full acceptance; it chooses the button 4
        /// variant in SetupButtons and decides whether the receipt tile is added.
        /// </summary>
        private PageState pageState;
        /// <summary>
        /// Filled by RecommendationHelper.Get through a ref argument and passed to every tile's
        /// ExecuteRecommendation; UpdateRecommendationStates takes out costs of tiles that cannot
        /// be paid, and the receipt is locked again after each state pass and batch acceptance.
        /// </summary>
        private RecommendationReceipt receipt;
        /// <summary>
        /// Overwritten by every craft, item or shop refresh tile in list order, so the last such
        /// tile decides it; a header tile of category Item found in the list sets it to Executed.
        /// </summary>
        private RecommendationState itemCategoryState;
        /// <summary>
        /// Overwritten by every package potion, potion pack or booster tile in list order, so the
        /// last such tile decides it; a header tile of category Booster found in the list sets it
        /// to Executed.
        /// </summary>
        private RecommendationState elixirCategoryState;

        // Constructors -------------------------------------------------------
        public SarielRecommendsPage()
            : this(false)
        { }

        /// <summary>
        /// The flag is passed unchanged to the base sub page constructor.
        /// </summary>
        public SarielRecommendsPage(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "CardPanel";
            TitleIdentifier = "tab_sariel_recommendations";

            // A new page starts with the offer open, so button 4 first appears as the accept
            // button.
            pageState = PageState.Default;
        }

        // Methods ------------------------------------------------------------
        public override void Open()
        {
            base.Open();

            // Each opening rebuilds the panel from the player's current resources and flags.
            UpdatePageContent();
        }

        public override void UpdatePageContent()
        {
            // Base content update runs before the panel is rebuilt below.
            base.UpdatePageContent();

            // Needed for SarielRecommendationManager!
            rootScene.Player.SkipRecommendations = false;

            // Tiles currently in the panel are moved into this cache and handed back by Get<T>, so
            // header and receipt tiles are reused on every rebuild.
            TileCache<BaseTile> cache = new TileCache<BaseTile>();

            // Move current tiles to cache (reuse tiles instead of creating new ones)
            cache.MoveFromScrollablePanel(cardPanel);

            // Fresh recommendations are requested only when the player flag asks for them or on
            // the first build; otherwise the previous recommendationTiles, with the states they
            // already hold, are shown again.
            if (rootScene.Player.CreateRecommendations || recommendationTiles == null)
            {
                // When the shop item check returns true, the account data is flagged for saving
                // before recommendations are generated.
                if (ShopHelper.CheckShopItems(rootScene.Player))
                {
                    rootScene.SaveAccountData = true;
                }

                // Create new recommendation tiles
                recommendationTiles = RecommendationHelper.Get(rootScene.Player, cache, rootScene.AccountData.Premium, rootScene.AccountData.PermanentItemDiscountLevel, ref receipt);
                // A null result leaves CreateRecommendations set, so the next UpdatePageContent
                // asks again; only a non-null list clears the flag and reopens the offer by
                // resetting pageState to Default.
                if (recommendationTiles != null)
                {
                    // Needed for SarielRecommendationManager!
                    rootScene.Player.CreateRecommendations = false;
                    pageState = PageState.Default;
                }
            }

            BaseTile preselectedTile = null;

            // First of all, add heading tile
            RecommendationTile headerTile = cache.Get<RecommendationTile>();
            // The header tile is a RecommendationTile with the plain explanation and no details
            // button; SetupButtons uses UsePlainExplanation to tell it apart and offer Skip and
            // always-skip buttons on it.
            headerTile.UsePlainExplanation = true;
            headerTile.ShowDetailsButton = false;
            cardPanel.AddContent(headerTile);

            // The header is selected by default; the category checks below may move the selection
            // to the first or second recommendation.
            preselectedTile = headerTile;

            // Without a list only the header tile is shown, followed by the state pass and the
            // receipt check.
            if (recommendationTiles != null)
            {
                // Then, add recommendation tiles
                foreach (BaseTile tile in recommendationTiles)
                {
                    cardPanel.AddContent(tile);
                }
            }

            // Update all recommendation states to see if recommendation can be fullfilled
            UpdateRecommendationStates(true);

            // Preselection uses the category states computed just above. Example: items Impossible
            // and elixirs Executed selects recommendationTiles[0]; elixirs Impossible and items
            // Executed selects recommendationTiles[1]. Any other combination keeps the header
            // selected.
            if (recommendationTiles != null)
            {
                if (itemCategoryState == RecommendationState.Impossible && (elixirCategoryState == RecommendationState.Executed || elixirCategoryState == RecommendationState.Impossible))
                {
                    preselectedTile = recommendationTiles[0];
                }
                else if (elixirCategoryState == RecommendationState.Impossible && itemCategoryState == RecommendationState.Executed)
                {
                    preselectedTile = recommendationTiles[1];
                }
            }

            // Add receipt tile only if recommendation has not been accepted yet
            if (pageState != PageState.Accepted && !receipt.IsEmpty())
            {
                // The receipt tile is reused from the cache, tagged with ReceiptIdentifier and
                // given the current receipt before being refreshed and added last, after all
                // recommendation tiles.
                ReceiptTile receiptTile = cache.Get<ReceiptTile>();
                receiptTile.Identifier = ReceiptIdentifier;
                receiptTile.Receipt = receipt;
                receiptTile.Refresh();
                cardPanel.AddContent(receiptTile);
            }

            if (preselectedTile != null)
            {
                SetActiveTile(preselectedTile);
            }
        }

        public override void RefreshAllTiles()
        {
            base.RefreshAllTiles();

        }

        /// <summary>
        /// Every change of the selected tile rebuilds the button bar, because which buttons appear
        /// depends on the active tile's type and recommendation state.
        /// </summary>
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            SetupButtons();
        }

        private void SetupButtons()
        {
            // Buttons 1 to 3 are hidden first so that buttons configured for the previously
            // selected tile do not stay on screen when no branch below sets them up again.
            buttonBar[0].Visible = false;
            buttonBar[1].Visible = false;
            buttonBar[2].Visible = false;
            // While the offer is open (Default) an active shop page is told to suppress page
            // switching; in Accepted or Impossible the suppression is lifted.
            SarielsShopPage shopPage = rootScene.GetActivePage() as SarielsShopPage;
            if (shopPage != null)
            {
                shopPage.SuppressSwitchPage = pageState == PageState.Default;
            }

            // Button 4 depends only on pageState, and Button4Clicked acts on the ActionState
            // chosen here.
            switch (pageState)
            {
                // Accepted: a Play button with no price, which Button4Clicked passes straight to
                // the base handler.
                case PageState.Accepted:
                {
                    // Sariel has accepted, so player can leave page
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, (SecureLong)0, false);
                }
                break;

                // Default: the Owned state with the accept label; Button4Clicked treats Owned as
                // accepting every affordable recommendation at once.
                case PageState.Default:
                {
                    // Sariel is still waiting for answer, so player can accept
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Owned, (SecureLong)0, false);
                    buttonBar[3].ButtonLabel.Text = Localization.Get("button_craft_accept");

                    // Overwerite layout
                    buttonBar[3].SetLayout(ActionButton.LayoutType.Preset);
                }
                break;

                // Impossible: the Skip state with the accept label in red; Button4Clicked answers
                // Skip by leaving the page and opening the gold member popup.
                case PageState.Impossible:
                {
                    // Sariel is still waiting for answer, so player can leave without accepting
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Skip, (SecureLong)0, false);
                    buttonBar[3].ButtonLabel.Text = Localization.Get("button_craft_accept");
                    buttonBar[3].ButtonLabel.FontColor = Color.Red;

                    // Overwerite layout
                    buttonBar[3].SetLayout(ActionButton.LayoutType.Recommendation);
                }
                break;
            }

            // Only the header tile uses the plain explanation, so this pairs Skip on button 1
            // (leave without saving flags) with Close on button 2, labelled always skip, which
            // turns off future recommendations.
            RecommendationTile headerTile = activeTile as RecommendationTile;
            if (headerTile != null)
            {
                if (headerTile.UsePlainExplanation)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Skip, (SecureLong)0, false);
                    rootScene.SetupButton(buttonBar[1], ActionButtonState.Close, (SecureLong)0, false);
                    buttonBar[1].ButtonLabel.Text = Localization.Get("button_always_skip");
                }
            }

            // Unexecuted item tiles get Detail on both buttons 1 and 2; both click handlers open
            // the item's details popup, and the buttons differ only in the last SetupButton
            // argument.
            ItemTile itemTile = activeTile as ItemTile;
            if (itemTile != null)
            {
                if (itemTile.State != RecommendationState.Executed)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail, (SecureLong)0, true);
                    rootScene.SetupButton(buttonBar[1], ActionButtonState.Detail, (SecureLong)0, false);
                }
            }

            // Booster tiles get button 1 only while unexecuted and while the matching player
            // booster is still off.
            BoosterRecommendationTile boosterRecommendationTile = activeTile as BoosterRecommendationTile;
            if (boosterRecommendationTile != null)
            {
                if (boosterRecommendationTile.State != RecommendationState.Executed)
                {
                    // Booster has not been activated previously
                    if (rootScene.Player.Booster[(int)boosterRecommendationTile.Type - 1] == false)
                    {
                        // A gold price is offered when the tile needs gold and also when it was
                        // judged impossible; Button1Clicked then passes true as the first
                        // ExecuteRecommendation argument for the impossible case.
                        if (boosterRecommendationTile.ResourceNeeded == RewardType.Gold || boosterRecommendationTile.State == RecommendationState.Impossible)
                        {
                            SecureLong price = boosterRecommendationTile.GoldPrice;
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, price, true);
                            buttonBar[0].ButtonLabel.Text = Localization.Get("button_get_booster") + " " + price.ToString();
                        }
                        else if (boosterRecommendationTile.ResourceNeeded == RewardType.Essences)
                        {
                            // The tile's essence type selects the matching essence button state,
                            // all priced at CraftingCost; Button1Clicked handles every essence
                            // state the same way.
                            switch (boosterRecommendationTile.Type)
                            {
                                case EssenceType.Light:
                                {
                                    rootScene.SetupButton(buttonBar[0], ActionButtonState.EssenceLight, boosterRecommendationTile.CraftingCost, true);
                                }
                                break;

                                case EssenceType.Air:
                                {
                                    rootScene.SetupButton(buttonBar[0], ActionButtonState.EssenceAir, boosterRecommendationTile.CraftingCost, true);
                                }
                                break;

                                case EssenceType.Earth:
                                {
                                    rootScene.SetupButton(buttonBar[0], ActionButtonState.EssenceEarth, boosterRecommendationTile.CraftingCost, true);
                                }
                                break;

                                case EssenceType.Fire:
                                {
                                    rootScene.SetupButton(buttonBar[0], ActionButtonState.EssenceFire, boosterRecommendationTile.CraftingCost, true);
                                }
                                break;

                                case EssenceType.Water:
                                {
                                    rootScene.SetupButton(buttonBar[0], ActionButtonState.EssenceWater, boosterRecommendationTile.CraftingCost, true);
                                }
                                break;
                            }
                            // The label is set after the switch, so an essence type matching no
                            // case still gets the label while button 0 keeps whatever state
                            // SetupButton last gave it.
                            buttonBar[0].ButtonLabel.Text = Localization.Get("button_get_booster") + " " + boosterRecommendationTile.CraftingCost.ToString();
                        }
                    }
                }
            }

            // Craft tiles cost gold when GoldPrice is above zero; otherwise they cost essences.
            // Example: GoldPrice 0 and CraftingEssence Fire give the EssenceFire state priced at
            // EssencePrice.
            CraftItemTile craftItemTile = activeTile as CraftItemTile;
            if (craftItemTile != null)
            {
                if (craftItemTile.State != RecommendationState.Executed)
                {
                    if (craftItemTile.GoldPrice.GetValue() > 0)
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, craftItemTile.GoldPrice, true);
                    }
                    else
                    {
                        // Light is the fallback state if the crafting essence matches none of the
                        // cases.
                        ActionButtonState state = ActionButtonState.EssenceLight;
                        switch (craftItemTile.CraftingEssence)
                        {
                            case EssenceType.Light:
                            {
                                state = ActionButtonState.EssenceLight;
                            }
                            break;

                            case EssenceType.Air:
                            {
                                state = ActionButtonState.EssenceAir;
                            }
                            break;

                            case EssenceType.Earth:
                            {
                                state = ActionButtonState.EssenceEarth;
                            }
                            break;

                            case EssenceType.Fire:
                            {
                                state = ActionButtonState.EssenceFire;
                            }
                            break;

                            case EssenceType.Water:
                            {
                                state = ActionButtonState.EssenceWater;
                            }
                            break;
                        }
                        rootScene.SetupButton(buttonBar[0], state, craftItemTile.EssencePrice, true);
                    }
                }
            }

            // Shop refresh tiles pay by their ResourceNeeded: gold, souls when the player has
            // enough, otherwise gold, and any other resource as a free refresh.
            ShopRefreshTile shopRefreshTile = activeTile as ShopRefreshTile;
            if (shopRefreshTile != null)
            {
                if (shopRefreshTile.State != RecommendationState.Executed)
                {
                    switch (shopRefreshTile.ResourceNeeded)
                    {
                        case RewardType.Gold:
                        {
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, shopRefreshTile.GoldPrice, true);
                        }
                        break;

                        case RewardType.Soul:
                        {
                            // Example: 40 souls against a SoulsPrice of 50 shows a Gold button at
                            // GoldPrice; Button1Clicked then passes true as the second
                            // ExecuteRecommendation argument, because ResourceNeeded is Soul
                            // rather than Gold.
                            if (rootScene.Player.Souls >= shopRefreshTile.SoulsPrice)
                            {
                                rootScene.SetupButton(buttonBar[0], ActionButtonState.Souls, shopRefreshTile.SoulsPrice, true);
                            }
                            else
                            {
                                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, shopRefreshTile.GoldPrice, true);
                            }
                        }
                        break;

                        default:
                        {
                            // The free refresh has a zero price, and Button1Clicked routes the
                            // Free state to ExecuteRecommendation with false.
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, (SecureLong)0, false);
                        }
                        break;
                    }
                }
            }

            // Package potions offer gold or souls by ResourceNeeded; any other resource type
            // leaves button 1 hidden.
            PackagePotionTile packagePotionTile = activeTile as PackagePotionTile;
            if (packagePotionTile != null)
            {
                if (packagePotionTile.State != RecommendationState.Executed)
                {
                    switch (packagePotionTile.ResourceNeeded)
                    {
                        case RewardType.Gold:
                        {
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, packagePotionTile.GoldPrice, true);
                        }
                        break;

                        case RewardType.Soul:
                        {
                            rootScene.SetupButton(buttonBar[0], ActionButtonState.Souls, packagePotionTile.SoulPrice, true);
                        }
                        break;
                    }
                }
            }

            // Potion packs are only ever offered for gold, priced at PotionGoldPrice.
            PotionPackTile potionTile = activeTile as PotionPackTile;
            if (potionTile != null)
            {
                if (potionTile.State != RecommendationState.Executed)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, potionTile.PotionGoldPrice, true);
                }
            }
        }

        /// <summary>
        /// Dispatches by the button's ActionState and then tries the active tile against each tile
        /// type that state can belong to; success is set only by an ExecuteRecommendation that
        /// returned true.
        /// </summary>
        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                bool success = false;
                switch (button.ActionState)
                {
                    // Detail opens the active item's details popup and leaves success false, so
                    // nothing is saved or refreshed.
                    case ActionButtonState.Detail:
                    {
                        ItemTile itemTile = activeTile as ItemTile;
                        if (itemTile != null)
                        {
                            itemTile.ForceDetailsPopup(this);
                        }
                    }
                    break;

                    // Skip leaves for the previous tab without touching SkipRecommendations.
                    case ActionButtonState.Skip:
                    {
                        LeavePage(false);
                    }
                    break;

                    // Any essence state executes a booster with false for the impossible flag, or
                    // a craft tile; a successful craft swaps the tile for a crafting result tile
                    // in recommendationTiles.
                    case ActionButtonState.EssenceLight:
                    case ActionButtonState.EssenceFire:
                    case ActionButtonState.EssenceEarth:
                    case ActionButtonState.EssenceWater:
                    case ActionButtonState.EssenceAir:
                    {
                        BoosterRecommendationTile boosterRecommendationTile = activeTile as BoosterRecommendationTile;
                        if (boosterRecommendationTile != null)
                        {
                            success = boosterRecommendationTile.ExecuteRecommendation(false, receipt);
                        }

                        CraftItemTile craftItemTile = activeTile as CraftItemTile;
                        if (craftItemTile != null)
                        {
                            success = craftItemTile.ExecuteRecommendation(receipt);
                            if (success)
                            {
                                SwitchCraftingTiles(craftItemTile);
                            }
                        }
                    }
                    break;

                    case ActionButtonState.Gold:
                    {
                        BoosterRecommendationTile boosterRecommendationTile = activeTile as BoosterRecommendationTile;
                        if (boosterRecommendationTile != null)
                        {
                            // The impossible flag mirrors SetupButtons, which offers gold for a
                            // booster either when it needs gold or when its state is Impossible.
                            success = boosterRecommendationTile.ExecuteRecommendation(boosterRecommendationTile.State == RecommendationState.Impossible, receipt);
                        }

                        CraftItemTile craftItemTile = activeTile as CraftItemTile;
                        if (craftItemTile != null)
                        {
                            success = craftItemTile.ExecuteRecommendation(receipt);
                            if (success)
                            {
                                SwitchCraftingTiles(craftItemTile);
                            }
                        }

                        ShopRefreshTile shopRefreshTile = activeTile as ShopRefreshTile;
                        if (shopRefreshTile != null)
                        {
                            // The second argument is true when the shop refresh originally needed
                            // souls and is being paid with gold because the player lacked souls.
                            success = shopRefreshTile.ExecuteRecommendation(receipt, shopRefreshTile.ResourceNeeded != RewardType.Gold);
                        }

                        PackagePotionTile packagePotionTile = activeTile as PackagePotionTile;
                        if (packagePotionTile != null)
                        {
                            success = packagePotionTile.ExecuteRecommendation(receipt);
                        }

                        PotionPackTile potionTile = activeTile as PotionPackTile;
                        if (potionTile != null)
                        {
                            success = potionTile.ExecuteRecommendation(receipt);
                        }
                    }
                    break;

                    case ActionButtonState.Souls:
                    {
                        ShopRefreshTile shopRefreshTile = activeTile as ShopRefreshTile;
                        if (shopRefreshTile != null)
                        {
                            // Paying with souls passes false as the second argument, the same as
                            // the free refresh below.
                            success = shopRefreshTile.ExecuteRecommendation(receipt, false);
                        }

                        PackagePotionTile packagePotionTile = activeTile as PackagePotionTile;
                        if (packagePotionTile != null)
                        {
                            success = packagePotionTile.ExecuteRecommendation(receipt);
                        }
                    }
                    break;

                    case ActionButtonState.Free:
                    {
                        ShopRefreshTile shopRefreshTile = activeTile as ShopRefreshTile;
                        if (shopRefreshTile != null)
                        {
                            success = shopRefreshTile.ExecuteRecommendation(receipt, false);
                        }
                    }
                    break;
                }

                // After a successful execution the account is flagged for saving; if the emptied
                // receipt caused its tile to be removed, the page is fully rebuilt through
                // SwitchTiles, otherwise only states, tiles and buttons are refreshed in place.
                if (success)
                {
                    rootScene.SaveAccountData = true;
                    if (CheckReceipt())
                    {
                        SwitchTiles(UpdatePageContent);
                    }
                    else
                    {
                        UpdateRecommendationStates(true);
                        RefreshAllTiles();

                        // Isn't done automatically!
                        SetupButtons();
                    }
                }
            }
        }

        /// <summary>
        /// Button 2 offers Detail for items and Close for the header; other states are ignored.
        /// </summary>
        protected override void Button2Clicked(BaseControl sender)
        {
            base.Button2Clicked(sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                switch (button.ActionState)
                {
                    case ActionButtonState.Detail:
                    {
                        ItemTile itemTile = activeTile as ItemTile;
                        if (itemTile != null)
                        {
                            itemTile.ForceDetailsPopup(this);
                        }
                    }
                    break;

                    // Close is the always-skip choice: it sets SkipRecommendations, which
                    // UpdatePageContent clears again the next time the page is built, saves the
                    // account and leaves.
                    case ActionButtonState.Close:
                    {
                        rootScene.Player.SkipRecommendations = true;
                        rootScene.SaveAccountData = true;
                        LeavePage(false);
                    }
                    break;
                }
            }
        }

        protected override void Button3Clicked(BaseControl sender)
        {
            base.Button3Clicked(sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                switch (button.ActionState)
                {

                }
            }
        }

        /// <summary>
        /// Unlike the other handlers, this page's own handling runs before the base handler.
        /// </summary>
        protected override void Button4Clicked(BaseControl sender)
        {
            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                switch (button.ActionState)
                {
                    // Accepted is set only when AcceptAvailableRecommendations reports both
                    // categories executed; the rebuild then reruns the state pass, which derives
                    // pageState again from the category states. Partial success just refreshes
                    // states and buttons in place.
                    case ActionButtonState.Owned:
                    {
                        // Buy as much as possible
                        if (AcceptAvailableRecommendations())
                        {
                            pageState = PageState.Accepted;
                            SwitchTiles(UpdatePageContent);
                        }
                        else
                        {
                            UpdateRecommendationStates(true);
                            RefreshAllTiles();

                            // Isn't done automatically!
                            SetupButtons();
                        }
                    }
                    break;

                    case ActionButtonState.Skip:
                    {
                        // Skip here is the red button shown in the Impossible state, so the gold
                        // member popup is opened instead of returning to a tab.
                        LeavePage(true);
                    }
                    break;
                }
            }

            // Execute original code
            base.Button4Clicked(sender);
        }

        /// <summary>
        /// Leaves current page and switches back to a previously opened page or opens gold popup.
        /// </summary>
        /// <param name="openGoldPopup"></param>
        private void LeavePage(bool openGoldPopup)
        {
            // Sariel called for U -> open gold page
            if (openGoldPopup)
            {
                // The gold member popup instance is fetched from the root scene and has
                // CloseWithoutPageSwitch cleared before it is opened.
                GoldMemberInfoPopup popup = rootScene.GetUIInstance<GoldMemberInfoPopup>();
                popup.CloseWithoutPageSwitch = false;

                // Maybe another popup is already opened
                if (rootScene.IsAnyPopupOpen())
                {
                    // An already open popup is closed first, so the gold popup opens in its place.
                    rootScene.ClosePopupScene();
                }
                rootScene.OpenPopupScene(popup);
            }
            else
            {
                // Switch back to last page
                if (rootScene.LastGameWasSocialMode)
                {
                    // The previous tab is chosen from LastGameWasSocialMode: the social page after
                    // a social game, otherwise the play page.
                    rootScene.SwitchTab(typeof(SocialPage));
                }
                else
                {
                    rootScene.SwitchTab(typeof(PlayPage), false);
                }
            }
        }


        /// <summary>
        /// Checks if receipt is empty or not.
        /// </summary>
        /// <returns>True, if tiles were replaced. Otherwise false.</returns>
        private bool CheckReceipt()
        {
            // Returns true only when the panel, the receipt and the tagged receipt tile all exist
            // and the receipt has become empty; that tile is removed and callers answer with a
            // full rebuild. A non-empty receipt is reassigned to the tile and false is returned.
            bool receiptTileRemoved = false;
            if (cardPanel != null && receipt != null)
            {
                // Update receipt
                ReceiptTile receiptTile = cardPanel.GetContent<ReceiptTile>(ReceiptIdentifier);
                if (receiptTile != null)
                {
                    if (receipt.IsEmpty())
                    {
                        receiptTileRemoved = true;
                        cardPanel.RemoveContent(receiptTile);
                    }
                    else
                    {
                        receiptTile.Receipt = receipt;
                    }
                }
            }
            return receiptTileRemoved;
        }

        /// <summary>
        /// Updates states of all recommendation tiles if they can be fullfilled or not.
        /// </summary>
        private void UpdateRecommendationStates(bool updateStates)
        {
            // pretendedReceipt starts from the player's real gold, souls and essences and is drawn
            // down as each affordable tile is counted, so later tiles are judged on what earlier
            // ones leave. Example: 100 gold and two gold tiles of 60 each; the first fits and
            // leaves 40, and the second is checked against 40.
            RecommendationReceipt pretendedReceipt = new RecommendationReceipt(rootScene.AccountData.Gold, rootScene.Player.Souls, rootScene.Player.Essences);
            if (recommendationTiles != null)
            {
                foreach (BaseTile tile in recommendationTiles)
                {
                    CraftItemTile craftItemTile = tile as CraftItemTile;
                    if (craftItemTile != null)
                    {
                        // Executed tiles are neither rechecked nor refreshed, but their state
                        // still feeds the category state below.
                        if (craftItemTile.State != RecommendationState.Executed)
                        {
                            // Crafting is checked against both essences and gold, and when
                            // possible both the gold price and the essence price of its crafting
                            // essence are removed.
                            if (craftItemTile.IsCraftingPossible(pretendedReceipt.Essences, pretendedReceipt.Gold, updateStates))
                            {
                                pretendedReceipt.Remove(RewardType.Gold, craftItemTile.GoldPrice);
                                pretendedReceipt.Remove(RewardType.Essences, craftItemTile.EssencePrice, craftItemTile.CraftingEssence);
                            }

                            // Update icon and buttons
                            craftItemTile.Refresh();
                        }
                        itemCategoryState = craftItemTile.State;
                    }

                    ItemTile itemTile = tile as ItemTile;
                    // Items marked ToBeSold are skipped entirely and do not change
                    // itemCategoryState.
                    if (itemTile != null && !itemTile.ToBeSold)
                    {
                        if (itemTile.State != RecommendationState.Executed)
                        {
                            // Souls are tried before gold and only one price is removed, so an
                            // item affordable both ways leaves the gold for later tiles.
                            if (itemTile.IsBuyingForSoulsPossible(pretendedReceipt.Souls, updateStates))
                            {
                                pretendedReceipt.Remove(RewardType.Soul, itemTile.SoulPrice);
                            }
                            else if (itemTile.IsBuyingForGoldPossible(pretendedReceipt.Gold, updateStates))
                            {
                                pretendedReceipt.Remove(RewardType.Gold, itemTile.GoldPrice);
                            }

                            // Update icon and buttons
                            itemTile.Refresh();
                        }
                        itemCategoryState = itemTile.State;
                    }

                    ShopRefreshTile shopRefreshTile = tile as ShopRefreshTile;
                    if (shopRefreshTile != null)
                    {
                        if (shopRefreshTile.State != RecommendationState.Executed)
                        {
                            // Shop refresh is checked against the resource it needs; any other
                            // resource is checked as a free refresh with a zero amount.
                            switch (shopRefreshTile.ResourceNeeded)
                            {
                                case RewardType.Soul:
                                {
                                    if (shopRefreshTile.IsShopRefreshingPossible(RewardType.Soul, pretendedReceipt.Souls, updateStates))
                                    {
                                        pretendedReceipt.Remove(RewardType.Soul, shopRefreshTile.SoulsPrice);
                                    }
                                }
                                break;

                                case RewardType.Gold:
                                {
                                    if (shopRefreshTile.IsShopRefreshingPossible(RewardType.Gold, pretendedReceipt.Gold, updateStates))
                                    {
                                        pretendedReceipt.Remove(RewardType.Gold, shopRefreshTile.GoldPrice);
                                    }
                                }
                                break;

                                default:
                                {
                                    shopRefreshTile.IsShopRefreshingPossible(RewardType.Xp, (SecureLong)0, updateStates);
                                }
                                break;
                            }

                            // Update icon and buttons
                            shopRefreshTile.Refresh();
                        }
                        itemCategoryState = shopRefreshTile.State;
                    }

                    PackagePotionTile packagePotionTile = tile as PackagePotionTile;
                    if (packagePotionTile != null)
                    {
                        if (packagePotionTile.State != RecommendationState.Executed)
                        {
                            switch (packagePotionTile.ResourceNeeded)
                            {
                                case RewardType.Soul:
                                {
                                    if (packagePotionTile.IsBuyingPossible(pretendedReceipt.Souls, updateStates))
                                    {
                                        pretendedReceipt.Remove(RewardType.Soul, packagePotionTile.SoulPrice);
                                    }
                                    else
                                    {
                                        // When the package cannot be paid from what remains, its
                                        // price is removed from the real receipt rather than from
                                        // the pretended one.
                                        receipt.Remove(RewardType.Soul, packagePotionTile.SoulPrice);
                                    }
                                }
                                break;

                                case RewardType.Gold:
                                {
                                    if (packagePotionTile.IsBuyingPossible(pretendedReceipt.Gold, updateStates))
                                    {
                                        pretendedReceipt.Remove(RewardType.Gold, packagePotionTile.GoldPrice);
                                    }
                                    else
                                    {
                                        receipt.Remove(RewardType.Gold, packagePotionTile.GoldPrice);
                                    }
                                }
                                break;
                            }

                            // Update icon and buttons
                            packagePotionTile.Refresh();
                        }
                        elixirCategoryState = packagePotionTile.State;
                    }

                    // Potion packs are checked against gold only.
                    PotionPackTile potionPackTile = tile as PotionPackTile;
                    if (potionPackTile != null)
                    {
                        if (potionPackTile.State != RecommendationState.Executed)
                        {
                            if (potionPackTile.IsPackageBuyable(pretendedReceipt.Gold, updateStates))
                            {
                                pretendedReceipt.Remove(RewardType.Gold, potionPackTile.PotionGoldPrice);
                            }
                            // Update icon and buttons
                            potionPackTile.Refresh();
                        }
                        elixirCategoryState = potionPackTile.State;
                    }

                    BoosterRecommendationTile boosterRecommendationTile = tile as BoosterRecommendationTile;
                    if (boosterRecommendationTile != null)
                    {
                        if (boosterRecommendationTile.State != RecommendationState.Executed)
                        {
                            // Essence boosters are checked against the pretended essences of their
                            // own type; if affordable the crafting cost is removed, otherwise both
                            // the essence price and the gold price are removed from the real
                            // receipt.
                            if (boosterRecommendationTile.ResourceNeeded == RewardType.Essences)
                            {
                                if (boosterRecommendationTile.IsBuyingPossible(pretendedReceipt.Essences[(int)boosterRecommendationTile.Type - 1], updateStates))
                                {
                                    pretendedReceipt.Remove(RewardType.Essences, boosterRecommendationTile.CraftingCost, boosterRecommendationTile.Type);
                                }
                                else
                                {
                                    receipt.Remove(RewardType.Essences, boosterRecommendationTile.EssencePrice, boosterRecommendationTile.Type);
                                    receipt.Remove(RewardType.Gold, boosterRecommendationTile.GoldPrice);
                                }
                            }
                            else if (boosterRecommendationTile.ResourceNeeded == RewardType.Gold)
                            {
                                // Gold boosters that fit take their gold price from the pretended
                                // resources and their essence price from the real receipt;
                                // boosters that do not fit remove both their gold price and their
                                // crafting cost from the real receipt.
                                if (boosterRecommendationTile.IsBuyingPossible(pretendedReceipt.Gold, updateStates))
                                {
                                    pretendedReceipt.Remove(RewardType.Gold, boosterRecommendationTile.GoldPrice);
                                    receipt.Remove(RewardType.Essences, boosterRecommendationTile.EssencePrice, boosterRecommendationTile.Type);
                                }
                                else
                                {
                                    receipt.Remove(RewardType.Gold, boosterRecommendationTile.GoldPrice);
                                    receipt.Remove(RewardType.Essences, boosterRecommendationTile.CraftingCost, boosterRecommendationTile.Type);
                                }
                            }

                            // Update icon and buttons
                            boosterRecommendationTile.Refresh();
                        }
                        elixirCategoryState = boosterRecommendationTile.State;
                    }

                    // Check Header
                    RecommendationTile headerTile = tile as RecommendationTile;
                    // A header tile inside the list marks its category as already executed.
                    if (headerTile != null)
                    {
                        switch (headerTile.Category)
                        {
                            case RewardType.Item:
                            {
                                itemCategoryState = RecommendationState.Executed;
                            }
                            break;

                            case RewardType.Booster:
                            {
                                elixirCategoryState = RecommendationState.Executed;
                            }
                            break;
                        }
                    }
                }
            }
            // The receipt stays locked after every state pass; AcceptAvailableRecommendations and
            // UpdateReceipt unlock it only for their own changes.
            receipt.SetLockState(true);

            // Update all recommendation states
            if ((itemCategoryState == RecommendationState.Executed && elixirCategoryState == RecommendationState.Impossible) ||
                (itemCategoryState == RecommendationState.Impossible && elixirCategoryState == RecommendationState.Executed) ||
                (itemCategoryState == RecommendationState.Executed && elixirCategoryState == RecommendationState.Executed))
            {
                // Accepted when one category is Executed and the other Executed or Impossible.
                // Example: items Executed and elixirs Impossible gives Accepted, both Impossible
                // gives Impossible, and any combination involving another state keeps the offer
                // open as Default.
                pageState = PageState.Accepted;
            }
            else if (itemCategoryState == RecommendationState.Impossible && elixirCategoryState == RecommendationState.Impossible)
            {
                pageState = PageState.Impossible;
            }
            else
            {
                pageState = PageState.Default;
            }
        }

        /// <summary>
        /// Buys elixirs/crafts items if sufficient resources exist.
        /// </summary>
        /// <returns>Returns true if purchases were successful. Otherwise false.</returns>
        private bool AcceptAvailableRecommendations()
        {
            // Both flags are overwritten by each tile of their category, so they report the
            // outcome of the last such tile, or true when a header tile of that category appears.
            bool itemsCrafted = false;
            bool elixirBought = false;
            BaseTile tileToBeSwitched = null;

            // Resource popups are suppressed during the batch so failed purchases do not interrupt
            // it; the flag is cleared again after the loop.
            rootScene.SuppressNotEnoughResourcesPopup = true;
            // The receipt is unlocked so executed recommendations can change it during the batch,
            // and it is locked again after the loop.
            receipt.SetLockState(false);
            foreach (BaseTile tile in recommendationTiles)
            {
                CraftItemTile craftItemTile = tile as CraftItemTile;
                if (craftItemTile != null)
                {
                    if (craftItemTile.State != RecommendationState.Executed)
                    {
                        // Only a successful craft is remembered for the reveal effect; a later
                        // successful craft replaces the earlier one.
                        itemsCrafted = craftItemTile.ExecuteRecommendation(receipt);
                        if (itemsCrafted)
                        {
                            tileToBeSwitched = craftItemTile;
                        }
                    }
                    itemCategoryState = craftItemTile.State;
                }

                ItemTile itemTile = tile as ItemTile;
                if (itemTile != null && !itemTile.ToBeSold)
                {
                    if (itemTile.State != RecommendationState.Executed)
                    {
                        // The page is set as the item's owner before buying; souls are tried
                        // first, then gold, and this loop writes the resulting Executed or
                        // Impossible state itself.
                        itemTile.OwnerSubPage = this;
                        if (itemTile.BuyForSoul(true, 37, 1))
                        {
                            itemTile.State = RecommendationState.Executed;
                            itemsCrafted = true;
                        }
                        else if (itemTile.BuyForGold(true, 37, 2))
                        {
                            itemTile.State = RecommendationState.Executed;
                            itemsCrafted = true;
                        }
                        else
                        {
                            itemTile.State = RecommendationState.Impossible;
                        }
                    }
                    itemCategoryState = itemTile.State;
                }

                ShopRefreshTile shopRefreshTile = tile as ShopRefreshTile;
                if (shopRefreshTile != null)
                {
                    if (shopRefreshTile.State != RecommendationState.Executed)
                    {
                        itemsCrafted = shopRefreshTile.ExecuteRecommendation(receipt, false);
                    }
                    itemCategoryState = shopRefreshTile.State;
                }

                PackagePotionTile packagePotionTile = tile as PackagePotionTile;
                if (packagePotionTile != null)
                {
                    // Elixir tiles already judged Impossible are not tried again, unlike item
                    // tiles, which retry every purchase.
                    if (packagePotionTile.State != RecommendationState.Executed && packagePotionTile.State != RecommendationState.Impossible)
                    {
                        elixirBought = packagePotionTile.ExecuteRecommendation(receipt);
                    }
                    elixirCategoryState = packagePotionTile.State;
                }

                PotionPackTile potionTile = tile as PotionPackTile;
                if (potionTile != null)
                {
                    if (potionTile.State != RecommendationState.Executed && potionTile.State != RecommendationState.Impossible)
                    {
                        elixirBought = potionTile.ExecuteRecommendation(receipt);
                    }
                    elixirCategoryState = potionTile.State;
                }

                BoosterRecommendationTile boosterRecommendationTile = tile as BoosterRecommendationTile;
                if (boosterRecommendationTile != null)
                {
                    if (boosterRecommendationTile.State != RecommendationState.Executed && boosterRecommendationTile.State != RecommendationState.Impossible)
                    {
                        elixirBought = boosterRecommendationTile.ExecuteRecommendation(false, receipt);
                    }
                    elixirCategoryState = boosterRecommendationTile.State;
                }


                // Check Header
                RecommendationTile headerTile = tile as RecommendationTile;
                // A header tile of either category counts as both executed and bought for the
                // final check.
                if (headerTile != null)
                {
                    switch (headerTile.Category)
                    {
                        case RewardType.Item:
                        {
                            itemCategoryState = RecommendationState.Executed;
                            itemsCrafted = true;
                        }
                        break;

                        case RewardType.Booster:
                        {
                            elixirCategoryState = RecommendationState.Executed;
                            elixirBought = true;
                        }
                        break;
                    }
                }

                // Buy as much as possible (otherwise only one tile is refreshed).
                tile.Refresh();
            }
            receipt.SetLockState(true);

            // Only the last successfully crafted tile is replaced by a crafting result tile after
            // the loop.
            if (tileToBeSwitched != null)
            {
                // Show fancy revealing effect after crafting
                if (tileToBeSwitched is CraftItemTile)
                {
                    SwitchCraftingTiles((CraftItemTile)tileToBeSwitched);
                }
            }
            // Popup suppression ends before returning, on success and failure alike.
            rootScene.SuppressNotEnoughResourcesPopup = false;

            // The account is flagged for saving even when nothing was bought.
            rootScene.SaveAccountData = true;

            // Finish recommendation only if both categories have been executed!
            if (itemsCrafted && elixirBought)
            {
                // True only when both flags are set and both category states ended as Executed; a
                // bought elixir with an impossible item still returns false.
                if (itemCategoryState == RecommendationState.Executed && elixirCategoryState == RecommendationState.Executed)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Updates input receipt.
        /// </summary>
        /// <param name="resourceAmount">The amount of the resource.</param>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="essenceType">Type of the essence.</param>
        /// <remarks>
        /// This method is only used for SocialHelp, so it doesn't need to be implemented in a perfect way (i.e. when player
        /// owns a large amount of resources).
        /// </remarks>
        public void UpdateReceipt(SecureLong resourceAmount, RewardType resourceType, EssenceType essenceType)
        {
            // The receipt's current lock state is stored, the receipt is unlocked only for the
            // single removal, and the stored state is restored afterwards; resource types other
            // than gold, souls and essences change nothing.
            bool isLocked = receipt.IsLocked;
            switch (resourceType)
            {
                case RewardType.Gold:
                {
                    receipt.SetLockState(false);
                    receipt.Remove(RewardType.Gold, resourceAmount);
                    receipt.SetLockState(isLocked);
                }
                break;

                case RewardType.Soul:
                {
                    receipt.SetLockState(false);
                    receipt.Remove(RewardType.Soul, resourceAmount);
                    receipt.SetLockState(isLocked);
                }
                break;

                case RewardType.Essences:
                {
                    receipt.SetLockState(false);
                    receipt.Remove(RewardType.Essences, resourceAmount, essenceType);
                    receipt.SetLockState(isLocked);
                }
                break;
            }
        }

        /// <summary>
        /// Replaces previous crafting tile with a crafting result tile.
        /// </summary>
        /// <param name="tileToSwitch">Crafting tile that should be switched with crafting result tile.</param>
        private void SwitchCraftingTiles(BaseTile tileToSwitch)
        {
            // The crafting result tile copies the crafted item, essence, buff and blend colour
            // from the craft tile; non-craft tiles are ignored.
            CraftItemTile craftItemTile = tileToSwitch as CraftItemTile;
            if (craftItemTile != null)
            {
                CraftResultTile resultTile = rootScene.GetClonedTile<CraftResultTile>();
                resultTile.InitializeCustomElements();
                resultTile.CraftedItem = craftItemTile.ItemToCraft;
                resultTile.CraftedEssence = craftItemTile.CraftingEssence;
                resultTile.CraftedBuff = craftItemTile.CraftingBuff;
                resultTile.DefaultMaterial.BlendColor = craftItemTile.DefaultMaterial.BlendColor;
                resultTile.ShowDetailsButton = false;

                // The index is read before removal so the result tile goes back into the same slot
                // and list order is kept; the tile must be in recommendationTiles, since IndexOf
                // returns -1 otherwise and Insert then throws. The panel is not touched here, so
                // the result tile appears once UpdatePageContent re-adds the list.
                int index = recommendationTiles.IndexOf(tileToSwitch);
                recommendationTiles.Remove(tileToSwitch);
                recommendationTiles.Insert(index, resultTile);
            }
        }

        // Enumerations --------------------------------------------------------
        private enum PageState
        {
            /// <summary>
            /// Default keeps the accept button, Accepted shows the play button without the receipt
            /// tile, and Impossible shows the red skip button that leads to the gold popup.
            /// </summary>
            Default,
            Accepted,
            Impossible
        }
    }
}
