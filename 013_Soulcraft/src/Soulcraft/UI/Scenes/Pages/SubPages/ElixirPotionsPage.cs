/*
 * Builds the potion sub-page of the elixir screen and drives its gold and souls buttons plus a
 * one-time free potion chest. UpdatePageContent refills the card panel from a tile cache. It adds
 * a hint tile, then the chest while the player's FreePotionsClaimed flag is false, then a
 * single-potion tile and a potion-pack tile. It keeps the last three in fields. UpdateButtons
 * reads the selected tile to set up buttons 0 and 1. The click handlers use those same fields to
 * buy, open the chest or give the pack tile a new potion, then refresh tiles and buttons.
 */
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Skills;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    [HideFromEditor]
    [UICache]
    /// <summary>
    /// The page will show the player potion tiles and more.
    /// </summary>
    public class ElixirPotionsPage : BaseSubPage
    {
        /// <summary>
        /// An array with the amount/chances for free potion chest.
        /// </summary>
        private static readonly float[] PotionAmountChances = {10f, 30f, 35f, 15f, 10f};

        /// <summary>
        /// The potion tile when potion is not for free.
        /// </summary>
        private PotionTile potionTile;

        /// <summary>
        /// The potion pack tile when potion is not for free.
        /// </summary>
        private PotionPackTile potionPackTile;

        /// <summary>
        /// The closed chest tile for free potions.
        /// </summary>
        private ChestTile closedChestTile;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElixirPotionsPage"/> class.
        /// </summary>
        public ElixirPotionsPage()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElixirPotionsPage"/> class.
        /// </summary>
        /// <param name="constructFromContent">if set to <c>true</c> the control will be constructed from content. 
        /// Important for object editors. Default: false.</param>
        public ElixirPotionsPage(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "CardPanel";
            TitleIdentifier = "tab_elixirs1";
            BaseElement.HookManager.RegisterElement(UIElementIdentifier.ElixirPage_Potions, this);
		}

        /// <summary>
        /// Open the page;
        /// </summary>
        public override void Open()
        {
            base.Open();
            UpdatePageContent();
        }

        /// <summary>
        /// Updates the potions and potion pack tiles.
        /// </summary>
        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            // firstTile ends up as the chest when it is shown, otherwise the single-potion tile;
            // the hint and pack tiles are never chosen.
            BaseTile firstTile = null;

            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            HintTile pageHint = tileCache.Get<HintTile>();
            pageHint.SarielsHintText = Localization.Get("tilecontent_sariel_potions");
            pageHint.SarielsPopupHeaderText = Localization.Get("popuphead_potion");
            pageHint.SarielsPopupLongText = Localization.Get("popuptext_potion");
            pageHint.TimerType = TilesTimerType.Default;
            pageHint.Refresh();
            cardPanel.AddContent(pageHint);

            // The chest appears only until OpenFreeChest sets FreePotionsClaimed, and it is stored
            // in closedChestTile so the button handlers can recognise it as the selected tile.
            if (!rootScene.Player.FreePotionsClaimed)
            {
                ChestTile freePotionsTile = tileCache.Get<ChestTile>();
                freePotionsTile.Type = ChestTile.ChestType.FreePotions;
                freePotionsTile.ShowDetailsButton = false;
                freePotionsTile.Refresh();
                closedChestTile = freePotionsTile;
                firstTile = closedChestTile;
                cardPanel.AddContent(closedChestTile);
            }

            potionTile = tileCache.Get<PotionTile>();
            potionTile.InitializeCustomElements();
            potionTile.Refresh();
            if (firstTile == null)
            {
                firstTile = potionTile;
            }
            cardPanel.AddContent(potionTile);

            potionPackTile = tileCache.Get<PotionPackTile>();
            potionPackTile.InitializeCustomElements();
            potionPackTile.Refresh();
            cardPanel.AddContent(potionPackTile);

            if (firstTile != null)
            {
                SetActiveTile(firstTile);
            }

            // Button 3 is set after the selection is made, so it is shown and enabled whichever
            // tile the rebuild selects.
            buttonBar[3].Visible = true;
            buttonBar[3].Enable = true;
        }

        /// <summary>
        /// Refreshes the page content. E.g. Updates the button states.
        /// </summary>
        public override void RefreshPageContent()
        {
            base.RefreshPageContent();
            // Refreshing here is a full rebuild through UpdatePageContent, which also moves the
            // selection back to the first tile.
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
            // Buttons are recomputed on every selection change, including changes made while tiles
            // are being added.
            UpdateButtons();
        }

        /// <summary>
        /// Updates the button states.
        /// </summary>
        private void UpdateButtons()
        {
            PotionTile potionTile = activeTile as PotionTile;
            PotionPackTile potionPackTile = activeTile as PotionPackTile;
            ChestTile chestTile = activeTile as ChestTile;

            // Both buttons are hidden first, and only the tile types handled below set them up
            // again, so the hint tile and the reward tile left by OpenFreeChest leave them hidden.
            buttonBar[0].Visible = false;
            buttonBar[1].Visible = false;

            if (potionTile != null)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, potionTile.PotionGoldPrice);
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Souls, potionTile.potionItem.SoulPrice);

                // Prices are shown either way, but each button is enabled only from the tile's own
                // availability flag for that currency.
                buttonBar[0].Enable = potionTile.isPotionForGoldAvailable;
                buttonBar[1].Enable = potionTile.isPotionForSoulAvailable;
            }
            else if (potionPackTile != null)
            {
                // The pack is sold for gold only, so button 1 stays hidden for it.
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, potionPackTile.PotionGoldPrice);
                buttonBar[0].Enable = potionPackTile.isPotionForGoldAvailable;
            }
            else if (activeTile == closedChestTile && !rootScene.Player.FreePotionsClaimed)
            {
                // closedChestTile is not cleared after the chest is claimed, so the claimed flag
                // is checked as well before the free button is offered.
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0, false);
            }
        }

        /// <summary>
        /// Button1 labeled button was clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            // Button 0 serves both the gold and the free action, so the handler branches on the
            // state SetupButton gave the button rather than on the tile alone.
            ActionButton actionButton = sender as ActionButton;

            if (actionButton != null)
            {
                ActionButtonState actionState = actionButton.ActionState;

                if (actionState == ActionButtonState.Free && activeTile == closedChestTile)
                {
                    // OpenFreeChest refreshes the tiles and buttons itself, so this branch skips
                    // the refresh calls that end the gold branch.
                    OpenFreeChest();

                    if (potionPackTile != null)
                    {
                        // A free claim or a single-potion purchase, whether by gold here or by
                        // souls in Button2Clicked, gives the pack tile a new potion; buying the
                        // pack itself does not.
                        potionPackTile.GenerateNewPotion();
                    }
                }
                else if (actionState == ActionButtonState.Gold)
                {
                    if (activeTile is PotionTile)
                    {
                        (activeTile as PotionTile).BuyPotionForGold();

                        if (potionPackTile != null)
                        {
                            potionPackTile.GenerateNewPotion();
                        }
                    }
                    else if (activeTile is PotionPackTile)
                    {
                        (activeTile as PotionPackTile).BuyPotionForGold();
                    }

                    RefreshAllTiles();
                    // RefreshPageContent rebuilds the whole page and reselects the first tile, and
                    // UpdateButtons then sets the buttons for that selection.
                    RefreshPageContent();
                    UpdateButtons();
                }
            }
        }

        /// <summary>
        /// Button2 labeled button was clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected override void Button2Clicked(BaseControl sender)
        {
            base.Button2Clicked(sender);

            ActionButton actionButton = sender as ActionButton;

            if (actionButton != null)
            {
                ActionButtonState actionState = actionButton.ActionState;

                if (actionState == ActionButtonState.Souls)
                {
                    if (activeTile is PotionTile)
                    {
                        (activeTile as PotionTile).BuyPotionForSoul();
                    }

                    // The pack tile gets a new potion on any souls click, not only after a
                    // PotionTile purchase.
                    if (potionPackTile != null)
                    {
                        potionPackTile.GenerateNewPotion();
                    }

                    // Tiles are refreshed but the page is not rebuilt, so the selection stays on
                    // the same tile.
                    RefreshAllTiles();
                    UpdateButtons();
                }
            }
        }

        /// <summary>
        /// Opens the free chest.
        /// </summary>
        private void OpenFreeChest()
        {
            // The index returned for the five PotionAmountChances weights (10, 30, 35, 15, 10) is
            // shifted by one, so index 0 to 4 becomes 1 to 5 potions.
            int potionAmount = Soulcraft.Helpers.RandomHelper.GetProbabilityIndex(PotionAmountChances) + 1;

            // The grant is capped at BasePlayer.MaxPotionCount. With 8 potions, a roll of 4 and a
            // maximum of 10, 8 + 4 = 12 is over the cap, so only 10 - 8 = 2 are granted. A player
            // already at the maximum gets 0.
            if (rootScene.Player.Potions + potionAmount > BasePlayer.MaxPotionCount)
            {
                potionAmount = BasePlayer.MaxPotionCount - rootScene.Player.Potions;
            }

            rootScene.Player.Potions += potionAmount;
            // FreePotionsClaimed removes the chest on the next rebuild and turns off the free
            // branch of UpdateButtons; SaveAccountData is raised after the player data has
            // changed.
            rootScene.Player.FreePotionsClaimed = true;
            rootScene.SaveAccountData = true;

            BonusRewardTile potionBonusTile = rootScene.GetClonedTile<BonusRewardTile>();
            potionBonusTile.Title = Localization.Get("tilehead_potion_lottery");
            potionBonusTile.BonusValue = potionAmount;
            // The picture follows the count: more than one potion shows the pack picture, and one
            // or zero shows the single-potion picture.
            potionBonusTile.BonusPictureMaterialName = potionAmount > 1 ? "PotionPack" : "PotionOne";
            potionBonusTile.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkBlue;
            MorphTile(closedChestTile, potionBonusTile, 0.33f);

            // activeTile is assigned directly, so UpdateButtons below sees the reward tile, which
            // matches no branch and leaves buttons 0 and 1 hidden.
            activeTile = potionBonusTile;

            RefreshAllTiles();
            UpdateButtons();
        }
    }
}
