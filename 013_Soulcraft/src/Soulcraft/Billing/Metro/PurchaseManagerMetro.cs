/*
 * Runs the Metro purchase flow as a chain: purchase, look up unconsumed purchases, consume one,
 * then have the server verify its receipt. Each stage reports to the BuyGoldPopup or the
 * GoldPacksPage through queued commands. Store calls run on background threads, and the three
 * purchase fields carry one purchase from stage to stage, so the stages must run in that order.
 * Server processing matches the iOS manager, except that it sends the consumed purchase's receipt
 * XML. Product listings fetched from the store are handed to the root scene as price responses.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Tracker;

using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes;
using Soulcraft.UI;

using Soulcraft.Helpers;
using Soulcraft.Network;

namespace Soulcraft.Billing.Metro
{
	public class PurchaseManagerMetro : PurchaseManager<RawPurchase>
	{
        /// <summary>
        /// Filled by GetUnconsumedPuchases in OnCheckPurchases; its first entry is taken for
        /// consumption and the rest stay here.
        /// </summary>
        private List<RawPurchase> unconsumedPurchases = null;
        /// <summary>
        /// Set in OnCheckPurchases and read by OnConsumePurchase; it is cleared once consumption
        /// succeeds and stays set after a failed consume.
        /// </summary>
        private RawPurchase purchaseToConsume = null;
        /// <summary>
        /// Set only after a successful consume. OnProcessPurchaseOnServer reads its ReceiptXml, so
        /// server processing relies on a prior successful OnConsumePurchase.
        /// </summary>
        private RawPurchase consumedPurchase = null;
		
		#region implemented abstract members of PurchaseManager

		protected override void OnPurchase(string productId)
		{
            // The store call runs on a background thread so the caller does not wait. IsBackground
            // means the thread does not keep the process alive, and a failure reaches the UI only
            // through the popup's command queue.
            Thread t = new Thread(() => {
                bool success = this.PurchaseProduct (productId);
                if (!success) {
                    var popup = Program.RootScene.GetUIInstance<BuyGoldPopup> ();
                    popup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.PurchaseFailed));
                }
            }); t.IsBackground = true; t.Start ();
		}

        protected override void OnPurchaseSuccess(RawPurchase data)
        {
            // A successful purchase continues into the popup path of OnCheckPurchases, which picks
            // up unconsumed purchases for consumption and server processing.
            OnCheckPurchases(false);
        }

		protected override void OnCheckPurchases(bool fromGoldPacksPage)
		{
            if (!fromGoldPacksPage) {
                var goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup> ();
                goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.StatusCheckPurchases));
            }
            
            // Get unconsumedPurchases if available
            // execute OnConsumePurchase
            Thread t = new Thread(() => {
                // Everything below, including OnConsumePurchase and server processing, runs on
                // this background thread.
                this.unconsumedPurchases = this.GetUnconsumedPuchases();
                
                if (this.unconsumedPurchases.Count > 0) {
                    // From the gold packs page nothing is consumed; the page is only told that an
                    // unconsumed purchase exists, with PurchaseServices.Default as the service.
                    if (fromGoldPacksPage){
                        var goldPacksPage = Program.RootScene.GetUIInstance<GoldPacksPage>();
                        goldPacksPage.AddCommand(new CommandOne<GoldPacksMessage, PurchaseServices>(GoldPacksMessage.UnconsumedPurchaseAvailable, PurchaseServices.Default));
                    }else{
                        // Only one purchase is consumed per check: with three unconsumed
                        // purchases, the first moves to purchaseToConsume and two remain in the
                        // list.
                        this.purchaseToConsume = this.unconsumedPurchases[0];
                        this.unconsumedPurchases.RemoveAt(0);
                        this.OnConsumePurchase();
                    }
                }else{
                    // With no unconsumed purchase, the popup path reports NoPurchaseFound and the
                    // page path reports NoUnconsumedPurchaseAvailable, so each caller hears back
                    // either way.
                    if (!fromGoldPacksPage){
                        var goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup> ();
                        goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.NoPurchaseFound));
                        Log.Info("OnCheckPurchases: Show error, and allow to try again.");
                    }else{
                        var goldPacksPage = Program.RootScene.GetUIInstance<GoldPacksPage>();
                        goldPacksPage.AddCommand(new Command<GoldPacksMessage>(GoldPacksMessage.NoUnconsumedPurchaseAvailable));
                    }
                }
            
            }); t.IsBackground = true; t.Start ();
		}
		
		protected override void OnConsumePurchase()
		{
			var goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup> ();
			goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.StatusConsumingPurchase));
			// Shows the product id being consumed, which requires purchaseToConsume to be set
			// before this call.
			goldPopup.AddCommand (new CommandOne<GoldPopupMessage, string> (GoldPopupMessage.StatusConsumingPurchasePackage, this.purchaseToConsume.ProductId));

            bool success = this.ConsumePurchase(this.purchaseToConsume.ProductId, this.purchaseToConsume.TransactionId);
            // On success the purchase moves from purchaseToConsume to consumedPurchase before
            // server processing, which reads the latter.
            if (success) {
                this.consumedPurchase = this.purchaseToConsume;
                this.purchaseToConsume = null;
                this.OnProcessPurchaseOnServer();
            } else {
                Log.Info("OnConsumePurchase: Show error, and allow to try again.");
                goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ConsumeFailed));
            }
		}
		
		protected override void OnProcessPurchaseOnServer()
		{
			var goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup> ();
			goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.StatusProcessingPurchaseOnServer));

            var auth = Program.RootScene.Authenticator;
			
			// Same login gate as the iOS manager: no connection is attempted and no error data is
			// tracked when network operations are disallowed.
			if (!auth.AllowNetworkOperation ())
			{
				Log.Info ("OnProcessPurchaseOnServer: Could not login to Server");
				goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.ProcessOnServerLoginFailed));
				return;
			}
			
			auth.ConnectToSoulcraft ((client) => {                
				if (client != null) {
                    UserData userData = new UserData (Tracker.Instance.Config.UserId, Tracker.Instance.Config.Version, Tracker.Instance.Config.Platform,
                        Program.RootScene.Player == null ? 0 : Program.RootScene.Player.Level,
                        Program.RootScene.Player == null ? 0 : Program.RootScene.Player.LastSolvedCampaignLevel.LevelId + 1);
                    
					// The server verifies the receipt XML of the consumed purchase; UserData uses
					// 0 for level and campaign progress when no player is loaded.
					client.SendPurchaseMetro (this.consumedPurchase.ReceiptXml, userData);
					
					// On timeout, error data is tracked here and the return skips the final
					// tracking call, so it is tracked once per callback.
					if (!client.BlockUntilPurchaseResponse (NetworkHelper.DefaultLongTimeout)) {
						Log.Warning ("OnProcessPurchaseOnServer: Server timed out");
						goldPopup.AddCommand (new Command<GoldPopupMessage> (GoldPopupMessage.ProcessOnServerLoginFailed));
                        TrackingHelper.TrackErrorData (auth.ErrorData);
						return;
					} else {
						if (client.GetProcessPurchaseResult ()) {
							Log.Info ("OnProcessPurchaseOnServer: We have some verified purchase :)");
							// The savegame sync is queued ahead of the finish message whether or
							// not the server verified the purchase.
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
                TrackingHelper.TrackErrorData (auth.ErrorData);
			});

		}

		protected override void OnGetAvailablePurchases()
		{
            // Ids are built on the calling thread from the used package indices before the store
            // lookup starts.
            List<string> productIdList = new List<string> ();
            foreach (int index in SoulcraftGoldPackageManager.UsedProductIndices)
                productIdList.Add (SoulcraftGoldPackageManager.ProductByIndex (index).PackageId);

            // Request actual information from store.
            Thread t = new Thread(() => {
                // Each returned listing becomes a GoldPriceResponse command carrying its id and
                // formatted price; ids missing from the result get no command.
                List<RawProductListing> products = this.GetProductInformations(productIdList);
                
                // Pass listings to backend, so that the platform independent SoulcraftGoldPackageManager take care of the rest.
                foreach(RawProductListing item in products)
                    Program.RootScene.AddCommand(new CommandTwo<UIMessage, string, string>(UIMessage.GoldPriceResponse, item.Id, item.FormatedPrice));
                
                }); t.IsBackground = true; t.Start ();
		}

		#endregion

        private bool PurchaseProduct(string productId)
        {
            return false;
        }

        private List<RawPurchase> GetUnconsumedPuchases(){
            return new List<RawPurchase>();
        }

        private bool ConsumePurchase(string productId, string transactionId){
            return false;
        }

        private List<RawProductListing> GetProductInformations(List<string> productList){
            List<RawProductListing> returnValue = new List<RawProductListing>();
            return returnValue;
        }

	}

    /// <summary>
    /// Store listing of one product: its id, display name and price text as already formatted.
    /// </summary>
    public class RawProductListing
    {
        public string Name;
        public string Id;
        public string FormatedPrice;

        /// <summary>
        /// The parameters come in the order id, name, price, which differs from the field order.
        /// </summary>
        public RawProductListing(string id, string name, string formatedPrice){
            this.Id = id;
            this.Name = name;
            this.FormatedPrice = formatedPrice;
        }
    }

    /// <summary>
    /// One store purchase as the Metro flow uses it: the product id and transaction id consume it,
    /// and the receipt XML goes to the server.
    /// </summary>
    public class RawPurchase : IPurchase
    {
        public string ProductId;
        public string ReceiptXml;
        public string TransactionId;

        /// <summary>
        /// The arguments are product id, transaction id, then receipt.
        /// </summary>
        public RawPurchase (string productId, string transactionId, string receipt)
        {
            this.ProductId = productId;
            this.TransactionId = transactionId;
            this.ReceiptXml = receipt;
        }
    }
}
