/*
 * Builds the free-gold sub-page of the gold screen and handles its one action button.
 * UpdatePageContent refills the card panel from a tile cache. It adds a hint tile, a registration
 * tile for unregistered players and a like tile while the account has not liked. It then adds
 * seven daily-gold tiles whose lock and claim states come from DaysInRowPlayed and
 * IsFreeDailyGoldClaimed. ActiveTileChanged labels and enables button 0 from the selected tile's
 * type and lock. Button1Clicked claims through that tile and rebuilds. RefreshPageContent patches
 * the existing tiles in place after registration or a daily claim without rebuilding.
 */
using System.Collections.Generic;
using System.Linq;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.I18n;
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
    /// The page will show the player free gold tiles and more.
    /// </summary>
    public class GoldForFreePage : BaseSubPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GoldForFreePage"/> class.
        /// </summary>
        public GoldForFreePage()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GoldForFreePage"/> class.
        /// </summary>
        /// <param name="constructFromContent">if set to <c>true</c> the control will be constructed from content. 
        /// Important for object editors. Default: false.</param>
        public GoldForFreePage(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "CardPanel";
            TitleIdentifier = "tab_gold2";
            BaseElement.HookManager.RegisterElement(UIElementIdentifier.GoldPage_FreeGold, this);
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
        /// Refreshes the page content. E.g. Updates the button states.
        /// </summary>
        public override void RefreshPageContent()
        {
            base.RefreshPageContent();

            // Once the player has registered, the registration tile is found by its identifier and
            // removed, and the selection moves to the first remaining free-gold tile; if no such
            // tile is present, nothing changes.
            if (rootScene.Authenticator.IsRegistered)
            {
                FreeGoldTile freeGoldRegisterTile = cardPanel.GetContent<FreeGoldTile>("RegisterTile");
                if (freeGoldRegisterTile != null)
                {
                    cardPanel.RemoveContent(freeGoldRegisterTile);

                    List<FreeGoldTile> freeGoldTiles = cardPanel.GetContent<FreeGoldTile>();
                    BaseTile zeroTile = freeGoldTiles[0];

                    if (zeroTile != null)
                    {
                        SetActiveTile(zeroTile);
                    }
                }
            }

            // A missing AccountData counts as not claimed, so the daily tiles are left untouched.
            bool isClaimed = false;

            if (rootScene.AccountData != null)
            {
                isClaimed = rootScene.AccountData.IsFreeDailyGoldClaimed;
            }

            // After a daily claim, only the open daily tile, the one neither claimed nor locked,
            // matches; it is switched to claimed and locked, the same state UpdatePageContent
            // would build.
            if (isClaimed)
            {
                foreach (BaseTile tile in cardPanel.GetContent<BaseTile>())
                {
                    FreeGoldTile freeGoldTile = tile as FreeGoldTile;

                    if (freeGoldTile != null &&
                        !freeGoldTile.IsClaimed &&
                        !freeGoldTile.IsLocked &&
                        freeGoldTile.Type == FreeGoldTile.FreeGoldType.DailyGold)
                    {
                        freeGoldTile.IsClaimed = true;
                        freeGoldTile.IsLocked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the free gold tiles.
        /// </summary>
        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            HintTile pageHint = tileCache.Get<HintTile>();
            pageHint.SarielsHintText = Localization.Get("tilecontent_sariel_gold_free");
            pageHint.SarielsPopupHeaderText = Localization.Get("popuphead_gold_daily");
            pageHint.SarielsPopupLongText = Localization.Get("popuptext_gold_daily");
            cardPanel.AddContent(pageHint);

            BaseTile firstTile = null;

            if (!rootScene.Authenticator.IsRegistered)
            {
                FreeGoldTile freeGoldRegisterTile = tileCache.Get<FreeGoldTile>();
                // The identifier lets RefreshPageContent find and remove this tile once the player
                // registers.
                freeGoldRegisterTile.Identifier = "RegisterTile";
                freeGoldRegisterTile.IsLocked = false;
                freeGoldRegisterTile.Type = FreeGoldTile.FreeGoldType.CreateAccount;
                freeGoldRegisterTile.Refresh();
                cardPanel.AddContent(freeGoldRegisterTile);

                if (firstTile == null)
                {
                    firstTile = freeGoldRegisterTile;
                }
            }

            // This tile is skipped when AccountData is null, unlike the registration tile, which
            // depends only on the authenticator.
            if (rootScene.AccountData != null && !rootScene.AccountData.LikeOnFacebook)
            {
                FreeGoldTile freeGoldFacebookTile = tileCache.Get<FreeGoldTile>();
                freeGoldFacebookTile.IsLocked = false;
                freeGoldFacebookTile.Type = FreeGoldTile.FreeGoldType.FacebookLike;
                freeGoldFacebookTile.Refresh();
                cardPanel.AddContent(freeGoldFacebookTile);

                if (firstTile == null)
                {
                    firstTile = freeGoldFacebookTile;
                }
            }

            FreeGoldTile freeGoldPlusOneTile = tileCache.Get<FreeGoldTile>();
            freeGoldPlusOneTile.IsLocked = false;
            freeGoldPlusOneTile.Type = FreeGoldTile.FreeGoldType.GooglePlusOne;
            freeGoldPlusOneTile.Refresh();

            // Without AccountData, the strip starts at day 1 and unclaimed.
            int currentDayCount = 1;
            bool dailyGoldAlreadyClaimed = false;

            if (rootScene.AccountData != null)
            {
                dailyGoldAlreadyClaimed = rootScene.AccountData.IsFreeDailyGoldClaimed;
                // DaysInRowPlayed is folded into a seven-day cycle numbered 1 to 7: 9 days in a
                // row gives 9 % 7 + 1 = 3, and 13 days gives 6 + 1 = 7; the Min call keeps the
                // result at most 7.
                currentDayCount = (rootScene.AccountData.DaysInRowPlayed % 7) + 1;
                currentDayCount = MathHelper.Min(currentDayCount, 7);
            }

            int showNextClaimTimeTileIndex = 0;

            // Once today's gold is claimed, the tile after today shows the next claim time,
            // wrapping from day 7 to day 1: day 3 gives index 4, and day 7 gives 7 % 7 + 1 = 1.
            // Index 0 matches no tile, so no tile shows it while today is unclaimed.
            if (dailyGoldAlreadyClaimed)
            {
                showNextClaimTimeTileIndex = (currentDayCount % 7) + 1;
            }

            // Days before today are claimed and locked, later days are locked and unclaimed, and
            // today is open unless already claimed. With currentDayCount 3 and no claim yet, days
            // 1 and 2 are claimed, day 3 is open and selected, and days 4 to 7 are locked.
            for (int i = 1; i < 8; i++)
            {
                FreeGoldTile freeGoldDaily = tileCache.Get<FreeGoldTile>();
                freeGoldDaily.Type = FreeGoldTile.FreeGoldType.DailyGold;

                if (i == showNextClaimTimeTileIndex)
                {
                    freeGoldDaily.ShowNextClaimTime = true;
                }

                if (currentDayCount > i)
                {
                    freeGoldDaily.IsLocked = true;
                    freeGoldDaily.IsClaimed = true;
                }
                else if (currentDayCount == i)
                {
                    if (dailyGoldAlreadyClaimed)
                    {
                        freeGoldDaily.IsLocked = true;
                        freeGoldDaily.IsClaimed = true;
                    }
                    else
                    {
                        freeGoldDaily.IsLocked = false;
                        freeGoldDaily.IsClaimed = false;

                        if (firstTile == null)
                        {
                            firstTile = freeGoldDaily;
                        }
                    }
                }
                else
                {
                    freeGoldDaily.IsLocked = true;
                    freeGoldDaily.IsClaimed = false;
                }

                // The day number is passed as GoldValueModifier, so day i's tile gets modifier i.
                freeGoldDaily.GoldValueModifier = i;
                freeGoldDaily.Refresh();
                cardPanel.AddContent(freeGoldDaily);

                // When today's tile is already claimed, it still becomes the selection if no
                // registration or like tile was chosen before it.
                if (firstTile == null && i == currentDayCount)
                {
                    firstTile = freeGoldDaily;
                }
            }

            // The selection is the registration tile, else the like tile, else today's daily tile.
            SetActiveTile(firstTile);
        }

        /// <summary>
        /// Handles the ActiveTileChanged event of the cardPanel control.
        /// </summary>
        /// <param name="active">The active.</param>
        /// <param name="wasActive">The was active.</param>
        /// <param name="changedOnAdding">if set to <c>true</c> [changed on adding].</param>
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            // Button 0 is hidden first, so a selected tile that is not a free-gold tile, such as
            // the hint, leaves it hidden.
            buttonBar[0].Visible = false;
            FreeGoldTile freeGoldTile = active as FreeGoldTile;

            if (freeGoldTile != null)
            {
                switch (freeGoldTile.Type)
                {
                    case FreeGoldTile.FreeGoldType.CreateAccount:
                        // Registration and daily gold go through SetupButton with the Register and
                        // Free states, while the like and plus-one types set their label and
                        // visibility by hand.
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Register, 0);
                        buttonBar[0].SoundName = "sell_item";
                        break;
                    case FreeGoldTile.FreeGoldType.FacebookLike:
                        buttonBar[0].ButtonLabel.Text = Localization.Get("button_like");
                        buttonBar[0].SoundName = "sell_item";
                        buttonBar[0].Visible = true;
                        break;
                    case FreeGoldTile.FreeGoldType.GooglePlusOne:
                        buttonBar[0].ButtonLabel.Text = Localization.Get("button_google_plusone");
                        buttonBar[0].SoundName = "sell_item";
                        buttonBar[0].Visible = true;
                        break;
                    default:
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0);
                        break;
                }

                // A locked tile, such as a past day, a future day or today's tile once claimed,
                // shows its button disabled.
                buttonBar[0].Enable = !freeGoldTile.IsLocked;
            }
        }

        /// <summary>
        /// Buttons the clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            FreeGoldTile freeGoldTile = activeTile as FreeGoldTile;

            // A claim needs an unlocked free-gold tile and loaded AccountData; otherwise the click
            // does nothing beyond the base handler.
            if (freeGoldTile != null && !freeGoldTile.IsLocked && rootScene.AccountData != null)
            {
                freeGoldTile.OnClaimFreeGold();

                if (activeTile != null)
                {
                    // ActiveTileChanged is rerun on the same tile so button 0 reflects the state
                    // the claim left, before UpdatePageContent rebuilds the page and reselects.
                    ActiveTileChanged(activeTile, null, false);
                }

                UpdatePageContent();
            }
        }
    }
}
