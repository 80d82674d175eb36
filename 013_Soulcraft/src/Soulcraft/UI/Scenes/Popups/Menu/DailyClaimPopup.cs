/*
 * Shows the daily reward popup. Open rebuilds a scrollable panel from recycled tiles and queues
 * the claimable ones in tilesToClaim. SelectNextTile then steps through that queue one tile at a
 * time, rewiring the left and right action buttons to suit each tile's type. The button handlers
 * send each press either to OnBack or to HandleButtonClick, which claims or skips the current tile
 * and then advances. tilesToClaim and currentTileToClaim act as a shared cursor: Open resets the
 * index to -1, SelectNextTile is the only place that increments it, and the popup closes itself
 * once the index runs past the end of the list.
 */
using System;
using System.Collections.Generic;
using Delta.UserInterface.Controls;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class DailyClaimPopup : BasePopupScene
    {
        private ScrollablePanel cardPanel;
        private Label popupHeader;
        private Label popupDescription;

        /// <summary>
        /// Tiles the player steps through, in the order they were added: the paid gold tile first
        /// when it is offered, then one tile for each remaining day of the weekly streak. The hint
        /// tile is shown in the panel but is not part of this list.
        /// </summary>
        private List<BaseTile> tilesToClaim;
        /// <summary>
        /// Index into tilesToClaim of the tile whose buttons are currently shown; -1 means no tile
        /// has been selected yet.
        /// </summary>
        private int currentTileToClaim;
        /// <summary>
        /// Kept so that a daily gold claim can remove this tile from the panel again.
        /// </summary>
        private HintTile hintTile;

        public DailyClaimPopup() : this(false) { }

        public DailyClaimPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.All)
        {
            contentName = "InGamePaused";
        }

        public override void Open()
        {
            base.Open();

            // Do not re-register at close function, otherwise this call might be broken.
            if (buttonBar[3] != null)
            {
                buttonBar[3].Released -= OnBack;
            }

            // Removes and re-adds the two handlers, so opening the popup again leaves one
            // subscription per handler instead of stacking them.
            SetupButtonHandlers(true);

            BaseTile lastTileToClaim = null;

            // Without account and player data no tiles are built, and tilesToClaim keeps whatever
            // it held before.
            if (rootScene.AccountData != null && rootScene.Player != null)
            {
                tilesToClaim = new List<BaseTile>();
                currentTileToClaim = -1;

                // Pulls the tiles left from earlier content out of cardPanel so that Get can hand
                // them back out for reuse.
                TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
                tileCache.MoveFromScrollablePanel(cardPanel);

                // The hint tile is display only: it is added to the panel first but never to
                // tilesToClaim, so SelectNextTile never lands on it.
                hintTile = tileCache.Get<HintTile>();
                hintTile.Selectable = false;
                hintTile.ShowDetailsButton = false;

                hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_gold_free");
                hintTile.SarielsPopupHeaderText = Localization.Get("popuphead_gold_daily");
                hintTile.SarielsPopupLongText = Localization.Get("popuptext_gold_daily");
                cardPanel.AddContent(hintTile);

                // A paid platform gold offer is added before the daily tiles, so it is the first
                // tile SelectNextTile shows.
                if (rootScene.Authenticator.LoginData.PaidGoldAvailable)
                {
                    FreeGoldTile paidGoldTile = tileCache.Get<FreeGoldTile>();
                    paidGoldTile.ShowDetailsButton = false;
                    paidGoldTile.Selectable = false;
                    paidGoldTile.Identifier = "PaidGoldTile";
                    paidGoldTile.IsLocked = false;
                    paidGoldTile.Type = FreeGoldTile.FreeGoldType.PaidPlatformGold;
                    paidGoldTile.GoldPackage = Soulcraft.Billing.SoulcraftGoldPackageManager.ProductByPackageName(rootScene.Authenticator.LoginData.PaidGoldPackageId);
                    paidGoldTile.Refresh();
                    cardPanel.AddContent(paidGoldTile);
                    tilesToClaim.Add(paidGoldTile);
                }

                // Daily tiles are built only while today's free gold is still unclaimed.
                if (!rootScene.AccountData.IsFreeDailyGoldClaimed)
                {
                    int currentDay = 1;
                    bool goldClaimed = false;

                    goldClaimed = rootScene.AccountData.IsFreeDailyGoldClaimed;
                    // currentDay is the position within a seven-day week, 1 to 7 for a
                    // non-negative streak: DaysInRowPlayed 9 gives 9 % 7 + 1 = 3, and 13 gives 7.
                    currentDay = MathHelper.Min(rootScene.AccountData.DaysInRowPlayed % 7 + 1, 7);

                    // 0 matches no loop index, so no tile shows its next claim time unless
                    // goldClaimed sets a day. After day 7, the % 7 + 1 wraps the highlight back to
                    // day 1.
                    int highlightDay = 0;

                    if (goldClaimed)
                    {
                        highlightDay = currentDay % 7 + 1;
                    }

                    // Loops over days 1 to 7, but only days from currentDay onwards reach the
                    // panel and the list. With currentDay 3, days 3 to 7 give five tiles: day 3 is
                    // unlocked and claimable, days 4 to 7 are locked and unselectable, and each
                    // tile's GoldValueModifier is its day number.
                    for (int i = 1; i < 8; i++)
                    {
                        FreeGoldTile freeGoldTile = tileCache.Get<FreeGoldTile>();
                        freeGoldTile.Type = FreeGoldTile.FreeGoldType.DailyGold;
                        freeGoldTile.ShowDetailsButton = false;

                        if (i == highlightDay)
                        {
                            freeGoldTile.ShowNextClaimTime = true;
                        }

                        if (currentDay <= i)
                        {
                            if (currentDay == i)
                            {
                                if (goldClaimed)
                                {
                                    freeGoldTile.IsLocked = true;
                                    freeGoldTile.IsClaimed = true;
                                }
                                else
                                {
                                    freeGoldTile.IsLocked = false;
                                    freeGoldTile.IsClaimed = false;

                                    if (lastTileToClaim == null)
                                    {
                                        lastTileToClaim = freeGoldTile;
                                    }
                                }
                            }
                            else
                            {
                                freeGoldTile.IsLocked = true;
                                freeGoldTile.IsClaimed = false;
                                freeGoldTile.Selectable = false;
                            }

                            freeGoldTile.GoldValueModifier = i;
                            freeGoldTile.Refresh();

                            cardPanel.AddContent(freeGoldTile);
                            tilesToClaim.Add(freeGoldTile);

                            if (lastTileToClaim == null)
                            {
                                lastTileToClaim = freeGoldTile;
                            }
                        }
                    }
                }
            }

            // With an empty list, nothing is selected and the cursor stays at -1, leaving only the
            // hint tile on show.
            if (tilesToClaim.Count > 0)
            {
                SelectNextTile();
            }

            // Refreshes the gamepad prompts after the button bar has been reconfigured.
            Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
        }

        /// <summary>
        /// Looks up the layout's controls and sets the fixed header and description text. The
        /// character panel is hidden when the layout has one.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            cardPanel = this.GetChild<ScrollablePanel>("ScrollablePanel0", true);
            cardPanel.UseOverscrolling = false;

            popupHeader = this.GetChild<Label>("Headline", true);
            popupDescription = this.GetChild<Label>("Label0", true);

            popupHeader.Text = Localization.Get("popuphead_daily_claim");
            popupDescription.Text = Localization.Get("popuptext_daily_claim");

            Panel characterPanel = this.GetChild<Panel>("CharacterPanel");

            if (characterPanel != null)
            {
                characterPanel.Visible = false;
            }
        }

        /// <summary>
        /// Advances the cursor and configures the button bar for the new tile. Only the tile at
        /// index 0 is made selectable, active and selected in the panel here; later tiles keep the
        /// state Open gave them. Example with [paid, day 6, day 7]: index 0 gets left Free and
        /// right Skip. Index 1 follows the paid tile, so buttons 0 to 2 are hidden and right stays
        /// Free to claim. Index 2 gets a right Continue. One more call closes the popup.
        /// </summary>
        private void SelectNextTile()
        {
            // Deactivates the tile being left, except when no tile is selected yet or the current
            // tile is the last in the list.
            if (currentTileToClaim > -1 &&
                currentTileToClaim < tilesToClaim.Count - 1)
            {
                tilesToClaim[currentTileToClaim].Active = false;
            }

            currentTileToClaim++;

            if (currentTileToClaim > tilesToClaim.Count - 1)
            {
                // We're done when all tiles are claimed.
                rootScene.ClosePopupScene();
                return;
            }

            if (currentTileToClaim < 1)
            {
                tilesToClaim[currentTileToClaim].Selectable = true;
                tilesToClaim[currentTileToClaim].Active = true;
                cardPanel.SetSelectedElement(tilesToClaim[currentTileToClaim]);
            }

            // A BonusTile offers a free claim to premium accounts. Other accounts get a gold
            // membership offer on the left and a skip option on the right.
            if (tilesToClaim[currentTileToClaim] is BonusTile)
            {
                if (rootScene.AccountData.Premium)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0L);
                    buttonBar[3].Visible = false;
                }
                else
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember, 0L);
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Skip, 0L);
                    buttonBar[3].ButtonLabel.Text = Localization.Get("button_no_thanks");
                }
            }
            else if (tilesToClaim[currentTileToClaim] is FreeGoldTile)
            {
                FreeGoldTile freeGoldTile = tilesToClaim[currentTileToClaim] as FreeGoldTile;

                // Right becomes a Free claim button by default; the branches below may override
                // it.
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Free, 0L);
                buttonBar[3].SoundName = "sell_item";

                // The paid offer keeps left as Free, which HandleButtonClick turns into a jump to
                // the gold packs page, and sets right to Skip.
                if (freeGoldTile.Type == FreeGoldTile.FreeGoldType.PaidPlatformGold)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0L);
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Skip, 0L);
                    buttonBar[3].ButtonLabel.Text = Localization.Get("button_no_thanks");
                }
                else
                {
                    // Only the first chest should have an explicit claim button.
                    // The others just get 'continue' buttons.
                    FreeGoldTile previousTile = currentTileToClaim > 0 ? tilesToClaim[currentTileToClaim - 1] as FreeGoldTile : null;
                    // Hides buttons 0 to 2 for the first daily tile, whether it heads the list or
                    // follows the paid offer. That leaves the right Free button as the claim.
                    if (currentTileToClaim < 1 || (previousTile != null && previousTile.Type == FreeGoldTile.FreeGoldType.PaidPlatformGold))
                    {
                        buttonBar[0].Visible = false;
                        buttonBar[1].Visible = false;
                        buttonBar[2].Visible = false;
                    }
                    else
                    {
                        // Later days get a right Continue, which OnButtonRightReleased sends to
                        // OnBack, and the tile itself is made unselectable and inactive.
                        rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue, 0L, true);
                        tilesToClaim[currentTileToClaim].Selectable = false;
                        tilesToClaim[currentTileToClaim].Active = false;
                    }
                }
            }
            else if (tilesToClaim[currentTileToClaim] is FreeWinTile)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0L);
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Skip, 0L);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_no_thanks");
            }
        }

        /// <summary>
        /// Always unsubscribes first, so calling with true adds each handler exactly once however
        /// often it runs; false only detaches them.
        /// </summary>
        private void SetupButtonHandlers(bool reRegister)
        {
            buttonBar[0].Released -= OnButtonLeftReleased;
            buttonBar[3].Released -= OnButtonRightReleased;

            if (reRegister)
            {
                buttonBar[0].Released += OnButtonLeftReleased;
                buttonBar[3].Released += OnButtonRightReleased;
            }
        }

        /// <summary>
        /// Back on the left button goes to OnBack; every other state is handled as an action on the
        /// current tile.
        /// </summary>
        private void OnButtonLeftReleased(BaseControl sender)
        {
            if (buttonBar[0].ActionState == ActionButtonState.Back)
            {
                OnBack(sender);
            }
            else
            {
                HandleButtonClick(buttonBar[0].ActionState);
            }
        }

        /// <summary>
        /// Continue on the right button goes to OnBack instead of advancing the cursor through
        /// HandleButtonClick.
        /// </summary>
        private void OnButtonRightReleased(BaseControl sender)
        {
            if (buttonBar[3].ActionState == ActionButtonState.Continue)
            {
                OnBack(sender);
            }
            else
            {
                HandleButtonClick(buttonBar[3].ActionState);
            }
        }

        /// <summary>
        /// Acts on the tile at currentTileToClaim according to the pressed button's state, then
        /// refreshes the gamepad prompts. For Free, the type-specific claim runs only on an
        /// unlocked tile, but the follow-up still runs either way: Continue on the last tile,
        /// otherwise SelectNextTile.
        /// </summary>
        private void HandleButtonClick(ActionButtonState actionState)
        {
            switch (actionState)
            {
                case ActionButtonState.Close:
                {
                    SelectNextTile();
                    break;
                }
                case ActionButtonState.Free:
                {
                    if (tilesToClaim[currentTileToClaim] is FreeGoldTile)
                    {
                        FreeGoldTile freeGoldTile = tilesToClaim[currentTileToClaim] as FreeGoldTile;

                        if (!freeGoldTile.IsLocked)
                        {
                            // Paid gold is not granted here: the popup closes and the gold packs
                            // page opens instead.
                            if (freeGoldTile.Type == FreeGoldTile.FreeGoldType.PaidPlatformGold)
                            {
                                rootScene.ClosePopupScene();
                                rootScene.SwitchTab(typeof(Pages.MainPages.GoldPage), typeof(Pages.SubPages.GoldPacksPage));
                            }
                            else
                            {
                                freeGoldTile.OnClaimFreeGold();

                                // Replace Sariel's widget with our status.
                                cardPanel.RemoveContent(hintTile);

                                TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
                                GoldClaimedTile goldClaimedTile = tileCache.Get<GoldClaimedTile>();
                                // The status tile reports the claimed amount from FreeGoldAmount
                                // and is placed at index currentTileToClaim in the panel, then
                                // selected.
                                goldClaimedTile.Title = Localization.Get("tilehead_daily_claimed_gold", freeGoldTile.FreeGoldAmount.ToString());
                                goldClaimedTile.ShowDetailsButton = false;
                                cardPanel.AddContentAtPosition(goldClaimedTile, currentTileToClaim);
                                cardPanel.SetSelectedElement(goldClaimedTile);
                            }
                        }
                    }
                    else if (tilesToClaim[currentTileToClaim] is FreeWinTile)
                    {
                        FreeWinTile freeWinTile = tilesToClaim[currentTileToClaim] as FreeWinTile;

                        if (!freeWinTile.IsLocked)
                        {
                            freeWinTile.ClaimFreeWinBooster();
                            // The booster tile replaces the claimed tile but is appended at the
                            // end of the panel rather than put in the tile's place.
                            cardPanel.RemoveContent(tilesToClaim[currentTileToClaim]);

                            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
                            BoosterActiveTile boosterActiveTile = tileCache.Get<BoosterActiveTile>();
                            boosterActiveTile.Booster = Program.RootScene.AccountData.ActiveBooster;
                            boosterActiveTile.ShowDetailsButton = false;
                            cardPanel.AddContent(boosterActiveTile);
                        }
                    }
                    else if (tilesToClaim[currentTileToClaim] is BonusTile && !rootScene.AccountData.IsFreeDailyChestClaimed)
                    {
                        BonusTile bonusTile = tilesToClaim[currentTileToClaim] as BonusTile;
                        bonusTile.Claim();

                        cardPanel.RemoveContent(tilesToClaim[currentTileToClaim]);
                        BaseTile chestTile = bonusTile.OpenChest();
                        chestTile.ShowDetailsButton = false;
                        cardPanel.AddContentAtPosition(chestTile, 0);
                    }

                    // On the last tile there is nothing to advance to, so left is hidden and right
                    // becomes Continue, which leaves via OnBack.
                    if (currentTileToClaim == tilesToClaim.Count - 1)
                    {
                        buttonBar[0].Visible = false;
                        rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue);
                    }
                    else
                    {
                        SelectNextTile();
                    }

                    break;
                }
                case ActionButtonState.Goldmember:
                {
                    // Closes this popup before opening the gold member info popup, which gets a
                    // cloned, inactive gold member tile as its left card.
                    rootScene.ClosePopupScene();

                    GoldMemberInfoPopup goldMemberPopup = rootScene.GetUIInstance<GoldMemberInfoPopup>();
                    GoldMemberTile goldMemberTile = Program.RootScene.GetClonedTile<GoldMemberTile>();
                    goldMemberTile.Refresh();
                    goldMemberTile.Active = false;
                    goldMemberPopup.LeftCard = goldMemberTile;
                    rootScene.OpenPopupScene(goldMemberPopup);
                    break;
                }
                // Skip and Continue both move to the next tile, and the popup closes once the
                // cursor passes the end of the list.
                case ActionButtonState.Skip:
                case ActionButtonState.Continue:
                {
                    SelectNextTile();
                    break;
                }
            }

            Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
        }
    }
}
