/*
 * Sends stored purchase receipts to the game server for verification and reports each step to the
 * gold pages as queued commands. OnCheckPurchases picks a receipt into purchaseReceipt, and
 * OnProcessPurchaseOnServer later sends that field, so the check must run first. A receipt leaves
 * the saved store only after the server answers in time.
 */
using System;
using Delta.Utilities.Helpers;
using Soulcraft.Authentication;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Tracker;
using Soulcraft.Billing.Metro;

namespace Soulcraft.Billing.WP8
{
    public class PurchaseManagerWP8 : PurchaseManager<Receipts>
    {
        /// <summary>
        /// Receipts the server has not yet answered for; they are loaded at construction and saved
        /// after each removal.
        /// </summary>
        private Receipts receipts;
        /// <summary>
        /// Receipt picked by the last check; it is set back to null once the server has answered.
        /// </summary>
        private string purchaseReceipt;

        public PurchaseManagerWP8()
        {
            receipts = new Receipts();
            receipts.Load();
        }

        protected override void OnCheckPurchases(bool fromGoldPacksPage)
        {
            string[] receipts = this.receipts.GetReceiptStrings();

            if (receipts.Length > 0)
            {
                GoldPacksPage goldPacksPage = Program.RootScene.GetUIInstance<GoldPacksPage>();
                goldPacksPage.AddCommand(new Command<GoldPacksMessage>(GoldPacksMessage.UnprocessedPurchaseAvailable));
                // Only the first receipt is handled per check; with three stored, the other two
                // wait for later checks.
                this.purchaseReceipt = receipts[0];
            }
            else
            {
                GoldPacksPage goldPacksPage = Program.RootScene.GetUIInstance<GoldPacksPage>();
                goldPacksPage.AddCommand(new Command<GoldPacksMessage>(GoldPacksMessage.NoUnconsumedPurchaseAvailable));
            }
        }

        protected override void OnProcessPurchaseOnServer()
        {
            BuyGoldPopup goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.StatusProcessingPurchaseOnServer));

            Authenticator authenticator = Program.RootScene.Authenticator;
            // Without a validated login, the receipt stays stored and purchaseReceipt is kept for
            // another attempt.
            if (!authenticator.IsValidated)
            {
                Log.Info("OnProcessPurchaseOnServer: Could not login to Server");
                goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ProcessOnServerLoginFailed));
                return;
            }

            authenticator.ConnectToSoulcraft(client =>
                {
                    if (client != null)
                    {
                        // Without a loaded player, both levels are sent as 0; otherwise the
                        // campaign value is the last solved level id plus one, so 4 gives 5.
                        UserData userData = new UserData(Tracker.Instance.Config.UserId,
                            Tracker.Instance.Config.Version, Tracker.Instance.Config.Platform,
                            Program.RootScene.Player != null ? Program.RootScene.Player.Level : 0,
                            Program.RootScene.Player != null
                                    ? Program.RootScene.Player.LastSolvedCampaignLevel.LevelId + 1
                                    : 0);

                        client.SendPurchaseMetro(this.purchaseReceipt, userData);

                        // On timeout, the receipt stays stored for a retry and the user sees the
                        // login-failed status.
                        if (!client.BlockUntilPurchaseResponse(NetworkHelper.DefaultLongTimeout))
                        {
                            Log.Warning("OnProcessPurchaseOnServer: Server timed out");
                            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ProcessOnServerLoginFailed));
                            return;
                        }

                        // The receipt is removed whether or not it was verified, so a rejected
                        // duplicate is not sent again on later checks.
                        this.receipts.Remove(this.purchaseReceipt);
                        this.receipts.Save();
                        this.purchaseReceipt = null;

                        // Both outcomes sync the savegame. A false result, logged as a duplicate
                        // or signature failure, ends as maybe successful rather than failed.
                        if (client.GetProcessPurchaseResult())
                        {
                            Log.Info("OnProcessPurchaseOnServer: We have some verified purchase :)");
                            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.SyncSavegame));
                            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseFinishedSuccessful));
                        }
                        else
                        {
                            Log.Info("OnProcessPurchaseOnServer: No verified purchase - duplicate or signature fail!");
                            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.SyncSavegame));
                            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseFinishedMaybeSuccessful));
                        }
                    }
                    else
                    {
                        Log.Info("OnProcessPurchaseOnServer: Could not login to Server");
                        goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ProcessOnServerLoginFailed));
                    }
                });
        }
    }
}
