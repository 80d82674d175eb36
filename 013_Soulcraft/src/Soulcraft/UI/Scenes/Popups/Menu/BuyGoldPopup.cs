/*
 * Drives a popup that walks the player through buying gold or claiming already-paid gold, from the
 * request to the final result. Purchase and claim steps report back as GoldPopupMessage commands,
 * which may arrive from other threads. Tick drains them on the UI side through HandleCommand, but
 * only while no card animation or savegame sync is pending. Each result swaps the panel's tiles
 * with a two-phase card animation (move out, refill, move in), and buttons are set up only once
 * the new tiles are in. The allowExit flag decides whether back and home may close the popup at
 * each stage.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using System.Threading;

    using Delta.Platforms.MonoDroid;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.UserInterface.Scenes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Helpers.Threading;
    using Delta.Utilities.Tracker;

    using Soulcraft.Authentication;
    using Soulcraft.Billing;
    using Delta.Utilities.Datatypes.AntiHack;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.UI.Tiles;

    [UICache]
    public class BuyGoldPopup : BasePopupScene
    {
        /// <summary>
        /// Scrollable card area whose tiles are swapped for every page; its animation-finished
        /// event drives the refill sequence.
        /// </summary>
        private ScrollablePanel cardPanel;

        private Label popupHeader;

        /// <summary>
        /// Assigned only inside the tile-filling delegates and set to null on the canceled and
        /// success pages. Failure messages write to it, so they rely on an in-progress page having
        /// been built first.
        /// </summary>
        private ProgressIndicatorTile progressTile;

        /// <summary>
        /// Tile showing the current gold package; the package-status message updates it in place,
        /// so a page holding a gold tile must already be shown by then.
        /// </summary>
        private GoldTile goldTile;

        private Label popupDescription;

        /// <summary>
        /// Buffers commands from the purchase service and the claim worker thread until Tick hands
        /// them to HandleCommand on the popup's own update loop.
        /// </summary>
        private CommandQueue<GoldPopupMessage> commandQueue;

        /// <summary>
        /// Gates command processing in Tick. A requested sync closes this popup and reopens it
        /// afterwards, and Open puts it back to Idle.
        /// </summary>
        private SyncSavegameState syncState;

        /// <summary>
        /// False while a purchase or claim is running, so back and home are ignored then. It is
        /// also handed to the sync popup so that popup follows the same rule.
        /// </summary>
        private bool allowExit;

        /// <summary>
        /// Package shown on all pages and used for the buy-again price and the package id sent on a
        /// new purchase.
        /// </summary>
        private SoulcraftGoldPackage currentPackage;

        /// <summary>
        /// Gold balance captured by StoreCurrentPlayerGold before buying. The balance tile gets it
        /// next to the package amount, e.g. base 100 and package 500 give BaseGold 100 and
        /// AddedGold 500.
        /// </summary>
        private SecureLong baseGold;

        /// <summary>
        /// True from the start of a tile switch until the move-in phase ends. Tick returns early
        /// while it is set, so queued commands wait for the new tiles.
        /// </summary>
        private bool cardAnimationInProgress;

        /// <summary>
        /// Refill step run once the old tiles have moved out and before the new ones move in.
        /// </summary>
        private FillCardsDelegate fillCardsDelegate;

        /// <summary>
        /// Optional step run after move-in has finished, used to set up buttons only when the final
        /// tiles are visible.
        /// </summary>
        private FillCardsDelegate animationFinishedDelegate;

        /// <summary>
        /// Remembers which step failed so the right-hand retry button can repeat just that step.
        /// Ignored when a sync has failed.
        /// </summary>
        private GoldPopupRetry retryState;

        public BuyGoldPopup()
            : this(false)
        {
        }

        /// <summary>
        /// Both buttons are requested from the base popup; the code addresses them as buttonBar[0]
        /// (left) and buttonBar[3] (right).
        /// </summary>
        public BuyGoldPopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.LeftButton | ButtonFlags.RightButton)
        {
            // Closing by double click would bypass the allowExit gate checked in OnBack.
            this.CloseOnDoubleClick = false;
            this.contentName = "InGamePaused";

            // HandleCommand is the single consumer of everything enqueued through AddCommand.
            this.commandQueue = new CommandQueue<GoldPopupMessage>(this.HandleCommand, true);
            this.syncState = SyncSavegameState.Idle;
        }

        /// <summary>
        /// Can be called from any thread; the command only takes effect when Tick next processes
        /// the queue.
        /// </summary>
        public void AddCommand(Command<GoldPopupMessage> cmd)
        {
            this.commandQueue.Enqueue(cmd);
        }

        public void ClearCommands()
        {
            this.commandQueue.Clear();
        }

        /// <summary>
        /// Call before the purchase starts, so the balance tile on the result pages can show the
        /// old balance next to the added gold.
        /// </summary>
        public void StoreCurrentPlayerGold()
        {
            this.baseGold = Program.RootScene.AccountData.Gold;
        }

        /// <summary>
        /// Runs on the first show and again when the sync popup reopens this one, so handler setup
        /// must tolerate repeats.
        /// </summary>
        public override void Open()
        {
            base.Open();

            // we manually handle back button in this menu
            if (this.buttonBar[3] != null)
            {
                // The base back handler would close the popup at once; removing it lets
                // OnButtonRightReleased decide between Back and Retry.
                this.buttonBar[3].Released -= this.OnBack;
            }

            // the home key would not trigger the OnBack method, so we use this handler
            MonoDroidActivity.OnHomeButtonPressed = this.OnHomeButtonPressed;

            // After a sync round-trip, resetting to Idle lets Tick process queued commands again.
            this.syncState = SyncSavegameState.Idle;
            // Removing handlers before adding them again keeps repeated Open calls from stacking
            // duplicate subscriptions.
            this.SetupButtonHandlers(true);
            // Clears the flag in case the popup was closed in the middle of a tile switch, which
            // would otherwise block Tick for good.
            this.cardAnimationInProgress = false;
        }

        /// <summary>
        /// Always unsubscribes first; with reRegister false this only detaches the handlers, which
        /// OnBack does when the popup really closes.
        /// </summary>
        private void SetupButtonHandlers(bool reRegister)
        {
            this.cardPanel.OnCardAnimationFinished -= this.HandleCardAnimationFinished;
            this.buttonBar[0].Released -= this.OnButtonLeftReleased;
            this.buttonBar[3].Released -= this.OnButtonRightReleased;

            if (reRegister)
            {
                this.cardPanel.OnCardAnimationFinished += this.HandleCardAnimationFinished;
                this.buttonBar[0].Released += this.OnButtonLeftReleased;
                this.buttonBar[3].Released += this.OnButtonRightReleased;
            }
        }

        /// <summary>
        /// Steps in order: wait out card animations, start a wanted sync, hold while a sync is
        /// running or failed, and only then process queued commands.
        /// </summary>
        protected override void Tick()
        {
            base.Tick();

            // Because commands are held until the refill delegate has run, progressTile and
            // goldTile are assigned before any later command touches them.
            if (this.cardAnimationInProgress)
            {
                return;
            }

            // The state moves to SyncInProgress first, so the next Tick calls do not open a second
            // sync popup.
            if (this.syncState == SyncSavegameState.SyncWanted)
            {
                this.syncState = SyncSavegameState.SyncInProgress;
                // This popup is closed before the sync popup opens. On success the delegate
                // reopens it, and Open then sets the state back to Idle.
                this.rootScene.ClosePopupScene();

                SyncPopup sync = this.rootScene.GetUIInstance<SyncPopup>();
                sync.OverrideAllowExit = this.allowExit;
                this.rootScene.OpenPopupScene(sync);

                sync.SuccessSyncDelegate = delegate
                {
                    this.rootScene.ClosePopupScene();
                    this.rootScene.OpenPopupScene(this);
                };

                return;
            }

            // we cannot process other messages while waiting, so only process them when not syncing
            if (this.syncState == SyncSavegameState.SyncFailed || this.syncState == SyncSavegameState.SyncInProgress)
            {
                return;
            }

            this.commandQueue.ProcessCommands();
        }

        #region Assign references

        /// <summary>
        /// Finds the panel and labels by their child names in the loaded content. The card panel's
        /// overscrolling is turned off.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            this.cardPanel = this.GetChild<ScrollablePanel>("ScrollablePanel0", true);
            this.cardPanel.UseOverscrolling = false;
            this.popupHeader = this.GetChild<Label>("Headline", true);
            this.popupDescription = this.GetChild<Label>("Label0", true);

            // this panel is unneeded, because we want to use the area left of it.
            Panel characterPanel = this.GetChild<Panel>("CharacterPanel");
            // The character panel is optional in the content, so a missing one is skipped.
            if (characterPanel != null)
            {
                characterPanel.Visible = false;
            }
        }

        #endregion

        #region Command handling

        /// <summary>
        /// Dispatches on the message type and casts to CommandOne only for messages that carry a
        /// parameter (package id or flag). A command of another shape would make the cast yield
        /// null.
        /// </summary>
        private void HandleCommand(Command<GoldPopupMessage> cmd)
        {
            switch (cmd.Type)
            {
                case GoldPopupMessage.Purchase:
                    var cmdPurchase = cmd as CommandOne<GoldPopupMessage, string>;
                    // The in-progress page is prepared before the purchase service is asked to buy
                    // the package with this id.
                    this.SetupPurchaseInProgressPage(cmdPurchase.Param1);

                    Program.RootScene.PurchaseService.Purchase(cmdPurchase.Param1);

                    break;

                case GoldPopupMessage.CheckUnconsumedPurchase:
                    // The flag picks whether to build the in-progress page. The retry path passes
                    // false and keeps the page already showing.
                    var cmdCheckUnconsumed = cmd as CommandOne<GoldPopupMessage, bool>;

                    // update the progress tile, this knows the intended gold package. 
                    if (cmdCheckUnconsumed.Param1)
                    {
                        // An empty id makes the page fall back to the first normal product.
                        this.SetupPurchaseInProgressPage(string.Empty);
                    }

                    // Asks the purchase service to check for purchases; the service reports back
                    // through the status and result messages below.
                    Program.RootScene.PurchaseService.AddCommand(new CommandOne<PurchaseCommands, bool>(PurchaseCommands.CheckPurchases, false));
                    break;

                case GoldPopupMessage.CheckUnprocessedPurchase:
                    // Runs the server processing step of the purchase service and shows the
                    // in-progress page with the fallback package.
                    this.SetupPurchaseInProgressPage(string.Empty);

                    Program.RootScene.PurchaseService.AddCommand(new Command<PurchaseCommands>(PurchaseCommands.ProcessPurchaseOnServer));
                    break;

                case GoldPopupMessage.ClaimPaidGold:
                    var cmdClaimPaidGold = cmd as CommandOne<GoldPopupMessage, string>;
                    // The page is built first, then a worker thread does the server claim and
                    // queues the outcome.
                    this.SetupClaimPaidGoldInProgressPage(cmdClaimPaidGold.Param1);
                    this.HandleClaimPaidGold();
                    break;

                case GoldPopupMessage.PurchaseFailed:
                    // Purchase failed: Back on the right and a buy-again button on the left with
                    // the package's local price, and exit is allowed.
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_failed");
                    this.progressTile.State = ProgressTileState.Failed;
                    Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back);
                    this.allowExit = true;
                    Program.RootScene.SetupButton(this.buttonBar[0], ActionButtonState.Dollar, (SecureLong)0L, true, this.currentPackage.LocalizedPrice);
                    break;

                case GoldPopupMessage.PurchaseCanceled:
                    this.SetupPurchaseCanceledPage();
                    break;

                case GoldPopupMessage.PurchaseAlreadyPurchasedToday:
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_metro_today_duplicate");
                    this.progressTile.State = ProgressTileState.Failed;
                    Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back);
                    break;

                // The messages below share one pattern: failure text, progress tile marked failed,
                // a retry step remembered, and the right button turned into Retry.
                case GoldPopupMessage.NoPurchaseFound:
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_notfound");
                    this.progressTile.State = ProgressTileState.Failed;
                    this.retryState = GoldPopupRetry.CheckPurchase;
                    Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Retry);
                    break;

                case GoldPopupMessage.ConsumeJsonParseFailed:
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_parsefail");
                    this.progressTile.State = ProgressTileState.Failed;
                    this.retryState = GoldPopupRetry.CheckPurchase;
                    Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Retry);
                    break;

                case GoldPopupMessage.ConsumeFailed:
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_consumefail");
                    this.progressTile.State = ProgressTileState.Failed;
                    this.retryState = GoldPopupRetry.ConsumePurchase;
                    Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Retry);
                    break;

                case GoldPopupMessage.ProcessOnServerLoginFailed:
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_processserverfail");
                    this.progressTile.State = ProgressTileState.Failed;
                    this.retryState = GoldPopupRetry.ProcessOnServer;
                    Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Retry);
                    break;

                case GoldPopupMessage.ClaimPaidGoldOnServerLoginFailed:
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_processserverfail");
                    this.progressTile.State = ProgressTileState.Failed;
                    this.retryState = GoldPopupRetry.ClaimPaidGoldOnServer;
                    Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Retry);
                    break;

                // Used when the server did not confirm the claim. The success page is still shown,
                // but with the cautious text.
                case GoldPopupMessage.PurchaseFinishedMaybeSuccessful:
                    this.SetupPurchaseSuccessfulPage(true);
                    break;

                case GoldPopupMessage.PurchaseFinishedSuccessful:
                    this.SetupPurchaseSuccessfulPage(false);
                    break;

                case GoldPopupMessage.SyncSavegame:
                    // Only sets a flag; Tick opens the sync popup once no card animation is
                    // running.
                    this.syncState = SyncSavegameState.SyncWanted;
                    break;

                case GoldPopupMessage.StatusCheckPurchases:
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_check");
                    break;

                case GoldPopupMessage.StatusConsumingPurchase:
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_consume");
                    break;

                case GoldPopupMessage.StatusConsumingPurchasePackage:
                    var cmdPackage = cmd as CommandOne<GoldPopupMessage, string>;
                    // The service names the package it is handling, so header and gold tile follow
                    // that package instead of the one picked before.
                    this.currentPackage = SoulcraftGoldPackageManager.ProductByPackageName(cmdPackage.Param1);
                    this.popupHeader.Text = Localization.Get("popuphead_gold_amount", this.currentPackage.Amount.ToString());
                    this.goldTile.GoldPackage = this.currentPackage;
                    break;

                case GoldPopupMessage.StatusProcessingPurchaseOnServer:
                    this.popupDescription.Text = Localization.Get("popuptext_purchase_processserver");
                    break;

                default:
                    Log.Info("Unknown GoldPopupMessage: " + cmd.Type);
                    break;
            }
        }

        #endregion

        #region Tile and animation handling

        /// <summary>
        /// Called by the panel at the end of each animation phase. MoveOut finishing triggers the
        /// refill and then MoveIn; MoveIn finishing runs the optional final step and clears the
        /// busy flag.
        /// </summary>
        private void HandleCardAnimationFinished(CardAnimationState oldState)
        {
            if (oldState == CardAnimationState.MoveOut)
            {
                if (this.fillCardsDelegate != null)
                {
                    this.fillCardsDelegate();
                }

                this.cardPanel.StartCardAnimation(CardAnimationState.MoveIn);
            }
            else if (oldState == CardAnimationState.MoveIn)
            {
                if (this.animationFinishedDelegate != null)
                {
                    this.animationFinishedDelegate();
                }

                this.cardAnimationInProgress = false;
            }
        }

        private void SwitchTiles(FillCardsDelegate newCardsDelegate)
        {
            this.SwitchTiles(newCardsDelegate, null);
        }

        /// <summary>
        /// Stores both delegates before the animation starts, so the finished handler sees the
        /// right ones. Calling this again during a switch replaces them.
        /// </summary>
        private void SwitchTiles(FillCardsDelegate newCardsDelegate, FillCardsDelegate animationFinishedDelegate)
        {
            this.fillCardsDelegate = newCardsDelegate;
            this.animationFinishedDelegate = animationFinishedDelegate;
            this.cardAnimationInProgress = true;
            this.cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
        }

        #endregion

        #region Setup of pages

        /// <summary>
        /// Prepares a plain waiting page with a hint tile and a running progress tile. Exit stays
        /// allowed.
        /// </summary>
        private void SetupStartSyncPage()
        {
            this.popupHeader.Text = Localization.Get("popuphead_gold_amount", string.Empty);
            this.popupDescription.Text = string.Empty;
            this.HideAllButtons();
            this.allowExit = true;

            this.SwitchTiles(delegate
            {
                // Takes the panel's tiles into a cache so the needed tile types can be fetched and
                // added back in the new order.
                TileCache<BaseTile> oldTiles = new TileCache<BaseTile>();
                oldTiles.MoveFromScrollablePanel(this.cardPanel);

                SarielTile sariel = oldTiles.Get<SarielTile>();
                sariel.Title = Localization.Get("tilehead_sariel_hint");
                sariel.State = SarielTileState.Normal;
                this.cardPanel.AddContent(sariel);

                this.progressTile = oldTiles.Get<ProgressIndicatorTile>();
                this.progressTile.Refresh();
                this.progressTile.State = ProgressTileState.Running;
                this.cardPanel.AddContent(this.progressTile);
            });
        }

        /// <summary>
        /// An empty id means the package is unknown, so the first entry of UsedNormalProductIndices
        /// is used.
        /// </summary>
        private void SetupPurchaseInProgressPage(string packageId)
        {
            // use the first available product if we cannot decode the id.
            if (packageId == string.Empty)
            {
                this.currentPackage = SoulcraftGoldPackageManager.ProductByIndex(SoulcraftGoldPackageManager.UsedNormalProductIndices[0]);
            }
            else
            {
                this.currentPackage = SoulcraftGoldPackageManager.ProductByPackageName(packageId);
            }

            // A package with no gold amount gets the member-only header instead of a gold amount
            // header.
            if (this.currentPackage.Amount.GetValue() > 0)
            {
                this.popupHeader.Text = Localization.Get("popuphead_gold_amount", this.currentPackage.Amount.ToString());
            }
            else
            {
                this.popupHeader.Text = Localization.Get("popuphead_gold_goldmember_only");
            }

            this.popupDescription.Text = Localization.Get("popuptext_purchase_inprogress");
            this.HideAllButtons();
            // Blocks back and home until a result page or failure message allows exit again.
            this.allowExit = false;

            this.SwitchTiles(delegate
            {
                TileCache<BaseTile> oldTiles = new TileCache<BaseTile>();
                oldTiles.MoveFromScrollablePanel(this.cardPanel);

                SarielTile sariel = oldTiles.Get<SarielTile>();
                sariel.Title = Localization.Get("tilehead_sariel_hint");
                sariel.State = SarielTileState.Normal;
                this.cardPanel.AddContent(sariel);

                this.goldTile = oldTiles.Get<GoldTile>();
                this.goldTile.GoldPackage = this.currentPackage;
                this.goldTile.ShowDetailsButton = false;
                this.cardPanel.AddContent(this.goldTile);

                this.progressTile = oldTiles.Get<ProgressIndicatorTile>();
                this.progressTile.State = ProgressTileState.Running;
                this.cardPanel.AddContent(this.progressTile);
            });
        }

        /// <summary>
        /// Same as the purchase page, but with the claim text, and the progress tile is refreshed
        /// before it is shown.
        /// </summary>
        private void SetupClaimPaidGoldInProgressPage(string packageId)
        {
            // use the first available product if we cannot decode the id.
            if (packageId == string.Empty)
            {
                this.currentPackage = SoulcraftGoldPackageManager.ProductByIndex(SoulcraftGoldPackageManager.UsedNormalProductIndices[0]);
            }
            else
            {
                this.currentPackage = SoulcraftGoldPackageManager.ProductByPackageName(packageId);
            }

            this.popupHeader.Text = Localization.Get("popuphead_gold_amount", this.currentPackage.Amount.ToString());
            this.popupDescription.Text = Localization.Get("popuptext_claim_processserver");
            this.HideAllButtons();
            this.allowExit = false;

            this.SwitchTiles(delegate
            {
                TileCache<BaseTile> oldTiles = new TileCache<BaseTile>();
                oldTiles.MoveFromScrollablePanel(this.cardPanel);

                SarielTile sariel = oldTiles.Get<SarielTile>();
                sariel.Title = Localization.Get("tilehead_sariel_hint");
                sariel.State = SarielTileState.Normal;
                this.cardPanel.AddContent(sariel);

                this.goldTile = oldTiles.Get<GoldTile>();
                this.goldTile.GoldPackage = this.currentPackage;
                this.goldTile.ShowDetailsButton = false;
                this.cardPanel.AddContent(this.goldTile);

                this.progressTile = oldTiles.Get<ProgressIndicatorTile>();
                this.progressTile.Refresh();
                this.progressTile.State = ProgressTileState.Running;
                this.cardPanel.AddContent(this.progressTile);
            });
        }

        /// <summary>
        /// Shows a sad hint tile, the package, and a balance tile in cancel mode built from the
        /// stored base gold and the package amount.
        /// </summary>
        private void SetupPurchaseCanceledPage()
        {
            this.popupDescription.Text = Localization.Get("popuptext_purchase_canceled");
            this.HideAllButtons();
            this.allowExit = true;

            this.SwitchTiles(
            delegate
            {
                TileCache<BaseTile> oldTiles = new TileCache<BaseTile>();
                oldTiles.MoveFromScrollablePanel(this.cardPanel);

                SarielTile sariel = oldTiles.Get<SarielTile>();
                sariel.Title = Localization.Get("tilehead_sariel_hint");
                sariel.State = SarielTileState.Sad;
                this.cardPanel.AddContent(sariel);

                this.goldTile = oldTiles.Get<GoldTile>();
                this.goldTile.GoldPackage = this.currentPackage;
                this.goldTile.ShowDetailsButton = false;
                this.cardPanel.AddContent(this.goldTile);

                GoldBalanceTile tileGoldBalance = oldTiles.Get<GoldBalanceTile>();
                tileGoldBalance.IsCancelType = true;
                tileGoldBalance.BaseGold = this.baseGold;
                tileGoldBalance.AddedGold = this.currentPackage.Amount;
                this.cardPanel.AddContent(tileGoldBalance);

                // No progress tile on this page; a retry needs a progress page to be built again
                // first.
                this.progressTile = null;
            },
            delegate
            {
                // Buttons come only after move-in, so they cannot be pressed while the tiles are
                // still swapping.
                Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back);
                Program.RootScene.SetupButton(this.buttonBar[0], ActionButtonState.Dollar, (SecureLong)0L, true, this.currentPackage.LocalizedPrice);
            });
        }

        /// <summary>
        /// When mayHaveFailed is true the wording only says the purchase may have worked.
        /// </summary>
        private void SetupPurchaseSuccessfulPage(bool mayHaveFailed)
        {
            if (mayHaveFailed)
            {
                this.popupDescription.Text = Localization.Get("popuptext_purchase_may_success", " email support@helpdesk.example if you have problems");
            }
            else
            {
                this.popupDescription.Text = Localization.Get("popuphead_boughtGold");
            }

            // Buttons stay hidden until the move-in ends, when only Back is set up.
            this.HideAllButtons();
            this.allowExit = true;

            this.SwitchTiles(
            delegate
            {
                TileCache<BaseTile> oldTiles = new TileCache<BaseTile>();
                oldTiles.MoveFromScrollablePanel(this.cardPanel);

                SarielTile sariel = oldTiles.Get<SarielTile>();
                sariel.Title = Localization.Get("tilehead_sariel_hint");
                sariel.State = SarielTileState.Happy;
                this.cardPanel.AddContent(sariel);

                this.goldTile = oldTiles.Get<GoldTile>();
                this.goldTile.GoldPackage = this.currentPackage;
                this.goldTile.ShowDetailsButton = false;
                this.cardPanel.AddContent(this.goldTile);

                GoldBalanceTile tileGoldBalance = oldTiles.Get<GoldBalanceTile>();
                tileGoldBalance.IsCancelType = false;
                tileGoldBalance.BaseGold = this.baseGold;
                tileGoldBalance.AddedGold = this.currentPackage.Amount;
                this.cardPanel.AddContent(tileGoldBalance);

                // The member tile is added only for packages that grant membership.
                if (this.currentPackage.GivesGoldmembership)
                {
                    GoldMemberTile goldMember = oldTiles.Get<GoldMemberTile>();
                    goldMember.ShowDetailsButton = false;
                    this.cardPanel.AddContent(goldMember);
                }

                // The two package ids each set their own bonus flag on the account. This happens
                // inside the refill delegate, so only once the tiles swap.
                if (this.currentPackage.PackageId.Equals("gold8"))
                {
                    Program.RootScene.AccountData.GotBonusGoldPackage1 = true;
                }
                else if (this.currentPackage.PackageId.Equals("gold9"))
                {
                    Program.RootScene.AccountData.GotBonusGoldPackage2 = true;
                }

                this.progressTile = null;
            },
            delegate
            {
                Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back);
            });
        }

        #endregion

        /// <summary>
        /// Runs the claim on a thread-pool thread and reports only by enqueueing commands, which
        /// Tick then handles on the popup's loop.
        /// </summary>
        private void HandleClaimPaidGold()
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                AuthenticationResult authResult = Program.RootScene.Authenticator.SignIn();

                if (!authResult.SuccessedSignIn)
                {
                    Log.Info("HandleClaimPaidGold: Could not login to Server");
                    // Sign-in failure leads to the claim retry state through the failure message.
                    this.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ClaimPaidGoldOnServerLoginFailed));
                    return;
                }

                Soulcraft.Player.LoginData oldLoginData = this.rootScene.Authenticator.LoginData;

                // Player level and next campaign level fall back to 0 without a player; otherwise
                // the last solved level id plus one is sent, e.g. 4 becomes 5.
                var userData = new UserData(Tracker.Instance.Config.UserId, Tracker.Instance.Config.Version, Tracker.Instance.Config.Platform, Program.RootScene.Player != null ? Program.RootScene.Player.Level : 0, Program.RootScene.Player != null ? Program.RootScene.Player.LastSolvedCampaignLevel.LevelId + 1 : 0);

                // The receipt and signature come from the login data that was current before this
                // claim.
                authResult.Client.SendClaimPaidGold(oldLoginData.PaidGoldReceipt, oldLoginData.PaidGoldSignature, userData);

                // Waits up to the long network timeout. On timeout the same retry message is
                // queued, the client is disposed, and PaidGoldAvailable is left unchanged.
                if (!authResult.Client.BlockUntilClaimResponse(Soulcraft.Helpers.NetworkHelper.DefaultLongTimeout))
                {
                    Log.Warning("HandleClaimPaidGold: Server timed out", false);
                    this.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ClaimPaidGoldOnServerLoginFailed));

                    if (authResult.Client != null)
                    {
                        authResult.Client.Dispose();
                        authResult.Client = null;
                    }

                    return;
                }

                if (authResult.Client.GetClaimPaidGoldResult())
                {
                    Log.Info("HandleClaimPaidGold: We have some validated claim!");
                    // The sync request is queued before the result page message. Tick still holds
                    // the actual sync until no card animation is running.
                    this.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.SyncSavegame));
                    this.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseFinishedSuccessful));
                }
                else
                {
                    // A false result is logged as a duplicate claim. The player still gets a sync
                    // and the cautious result page.
                    Log.Info("OnProcessPurchaseOnServer: No validated claim - duplicate");
                    this.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.SyncSavegame));
                    this.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseFinishedMaybeSuccessful));
                }

                // we always erase the pending purchase information, we do not want to retry forever.
                oldLoginData.PaidGoldAvailable = false;

                // Only reached after a server response; every return path except the sign-in
                // failure disposes the client.
                if (authResult.Client != null)
                {
                    authResult.Client.Dispose();
                    authResult.Client = null;
                }
            });
        }

        #region Events

        /// <summary>
        /// Hides only the two action buttons this popup uses.
        /// </summary>
        private void HideAllButtons()
        {
            this.buttonBar[0].Visible = false;
            this.buttonBar[3].Visible = false;
        }

        /// <summary>
        /// Does nothing while allowExit is false. On a real close it detaches the button and
        /// animation handlers and clears the home hook, so they do not keep firing.
        /// </summary>
        public override void OnBack(BaseControl sender)
        {
            if (this.allowExit)
            {
                base.OnBack(sender);

                this.SetupButtonHandlers(false);
                MonoDroidActivity.OnHomeButtonPressed = null;
            }
        }

        /// <summary>
        /// The home key reaches OnBack through the hook set in Open, so it passes the same
        /// allowExit check as the back button.
        /// </summary>
        private void OnHomeButtonPressed()
        {
            this.OnBack(null);
        }

        /// <summary>
        /// In Dollar mode a new purchase of the current package is queued, and it runs through
        /// HandleCommand on the next Tick.
        /// </summary>
        private void OnButtonLeftReleased(BaseControl sender)
        {
            if (this.buttonBar[0].ActionState == ActionButtonState.Back)
            {
                this.OnBack(sender);
            }
            else if (this.buttonBar[0].ActionState == ActionButtonState.Dollar)
            {
                this.AddCommand(new CommandOne<GoldPopupMessage, string>(GoldPopupMessage.Purchase, this.currentPackage.PackageId));
            }
        }

        /// <summary>
        /// Anything but Back is treated as Retry. A failed sync comes first, then the step stored
        /// in retryState.
        /// </summary>
        private void OnButtonRightReleased(BaseControl sender)
        {
            if (this.buttonBar[3].ActionState == ActionButtonState.Back)
            {
                this.OnBack(sender);
                return;
            }

            this.HideAllButtons();

            // retry current state
            if (this.syncState == SyncSavegameState.SyncFailed)
            {
                this.progressTile.State = ProgressTileState.Running;
                // Setting SyncWanted makes Tick open the sync popup again.
                this.syncState = SyncSavegameState.SyncWanted;
            }
            else if (this.retryState == GoldPopupRetry.CheckPurchase)
            {
                this.progressTile.State = ProgressTileState.Running;
                // Passes false, so the current page stays and no new in-progress page is built.
                this.AddCommand(new CommandOne<GoldPopupMessage, bool>(GoldPopupMessage.CheckUnconsumedPurchase, false));
            }
            else if (this.retryState == GoldPopupRetry.ConsumePurchase)
            {
                this.progressTile.State = ProgressTileState.Running;
                Program.RootScene.PurchaseService.AddCommand(new Command<PurchaseCommands>(PurchaseCommands.ConsumePurchase));
            }
            else if (this.retryState == GoldPopupRetry.ProcessOnServer)
            {
                this.progressTile.State = ProgressTileState.Running;
                Program.RootScene.PurchaseService.AddCommand(new Command<PurchaseCommands>(PurchaseCommands.ProcessPurchaseOnServer));
            }
            else if (this.retryState == GoldPopupRetry.ClaimPaidGoldOnServer)
            {
                this.progressTile.State = ProgressTileState.Running;
                // The claim retry shows the processing text again before starting a new claim
                // worker.
                this.popupDescription.Text = Localization.Get("popuptext_claim_processserver");
                this.HandleClaimPaidGold();
            }
        }

        #endregion
    }
}
