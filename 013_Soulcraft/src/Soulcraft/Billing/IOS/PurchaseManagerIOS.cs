/*
 * Drives in-app gold purchases on iOS through BillingServiceIOS and reports each step to the
 * player by queueing GoldPopupMessage commands on the BuyGoldPopup. Construction checks billing
 * support and, when it is available, asks the store for details of the gold packages in use. A
 * purchase that fails to start is reported at once. Checking purchases from outside the gold packs
 * page leads straight into server processing, which logs in, sends the purchase with a UserData
 * snapshot, waits for the server's answer and queues the matching result messages.
 */
using System;
using System.Collections.Generic;
using Soulcraft.Billing.Android;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Tracker;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Delta.Utilities.Helpers;

namespace Soulcraft.Billing.IOS
{
    public class PurchaseManagerIOS : PurchaseManager<RawPurchase>
    {
        /// <summary>
        /// Created once in the constructor and then used for the support check, purchases and
        /// product lookups.
        /// </summary>
        private BillingServiceIOS billingService;

        public PurchaseManagerIOS()
        {
            this.billingService = new BillingServiceIOS ();

            // Product information is requested only when billing is supported, so an unsupported
            // device never reaches RequestProductInformation from here.
            if (this.billingService.CheckBillingSupported ()) {
                Log.Info ("Billing supported!");
                this.OnGetAvailablePurchases ();
            } else {
                Log.Info ("Billing not supported/can not connect");
            }
        }

        #region implemented abstract members of PurchaseManager

        protected override void OnPurchase(string productId)
        {
            bool success = this.billingService.PurchaseProduct (productId);
            // Only a failed start is reported here; nothing is queued when PurchaseProduct returns
            // true.
            if (!success) {
                var popup = Program.RootScene.GetUIInstance<BuyGoldPopup> ();
                popup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.PurchaseFailed));
            }
        }

        protected override void OnCheckPurchases(bool fromGoldPacksPage)
        {
            // Outside the gold packs page the popup first shows that purchases are being checked,
            // and server processing then runs directly in the same call.
            if (!fromGoldPacksPage) {
                var goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup> ();
                goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.StatusCheckPurchases));
            }

            if (fromGoldPacksPage) {
                Program.RootScene.GetUIInstance<GoldPacksPage>();
            } else {
                this.OnProcessPurchaseOnServer();
            }
        }

        protected override void OnProcessPurchaseOnServer()
        {
            // The popup is fetched before the network check so that every outcome below, including
            // the early login failure, is reported on it.
            var goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup> ();
            goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.StatusProcessingPurchaseOnServer));

            var auth = Program.RootScene.Authenticator;
            // When network operations are not allowed, the method stops before connecting, and no
            // error data is tracked on this path.
            if (!auth.AllowNetworkOperation ()) {
                Log.Info ("OnProcessPurchaseOnServer: Could not login to Server");
                goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.ProcessOnServerLoginFailed));
                return;
            }

            // The callback receives null when login fails; the rest of the flow runs inside it, so
            // results are queued whenever the connection completes.
            auth.ConnectToSoulcraft ((client) => {
                if (client != null) {
                    // With no player loaded, level and campaign progress are sent as 0; otherwise
                    // the campaign value is the next level, so a last solved level of 7 gives 8.
                    UserData userData = new UserData (Tracker.Instance.Config.UserId, Tracker.Instance.Config.Version, Tracker.Instance.Config.Platform,
                        Program.RootScene.Player == null ? 0 : Program.RootScene.Player.Level,
                        Program.RootScene.Player == null ? 0 : Program.RootScene.Player.LastSolvedCampaignLevel.LevelId + 1);

                    client.SendPurchaseIOS ("FAKE RECEIPT", userData);

                    // Waits up to NetworkHelper.DefaultLongTimeout. On timeout, error data is
                    // tracked here and the early return skips the tracking call at the end of the
                    // callback.
                    if (!client.BlockUntilPurchaseResponse (NetworkHelper.DefaultLongTimeout)) {
                        Log.Warning ("OnProcessPurchaseOnServer: Server timed out");
                        goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.ProcessOnServerLoginFailed));
                        TrackingHelper.TrackErrorData (auth.ErrorData);
                        return;
                    } else {
                        if (client.GetProcessPurchaseResult ()) {
                            Log.Info ("OnProcessPurchaseOnServer: We have some verified purchase :)");
                            // In both outcomes the savegame sync is queued before the finish
                            // message, so the popup handles the sync first.
                            goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.SyncSavegame));
                            goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.PurchaseFinishedSuccessful));
                        } else {
                            Log.Info ("OnProcessPurchaseOnServer: No verified purchase - duplicate or signature fail!");
                            goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.SyncSavegame));
                            goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.PurchaseFinishedMaybeSuccessful));
                        }
                    }
                } else {
                    Log.Info ("OnProcessPurchaseOnServer: Could not login to Server");
                    goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.ProcessOnServerLoginFailed));
                }
                // Reached after a server answer or a failed login, so error data is tracked once
                // per callback.
                TrackingHelper.TrackErrorData (auth.ErrorData);
            });
        }

        protected override void OnGetAvailablePurchases()
        {
            // Product ids come from the gold package manager's used indices, in that order, and
            // are passed as one array to the billing service.
            List<string> productIdList = new List<string> ();
            foreach (int index in SoulcraftGoldPackageManager.UsedProductIndices)
                productIdList.Add (SoulcraftGoldPackageManager.ProductByIndex (index).PackageId);

            this.billingService.RequestProductInformation (productIdList.ToArray());
		}

        #endregion

    }
}
