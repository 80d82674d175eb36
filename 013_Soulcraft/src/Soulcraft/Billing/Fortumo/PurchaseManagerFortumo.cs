/*
 * Runs the purchase flow for RawPayment records as a chain of PurchaseManager overrides that post
 * status commands to the gold popup or the gold packs page. OnCheckPurchases takes the oldest
 * unconsumed payment. OnConsumePurchase moves it into consumedPurchase and shows its amount and
 * price. OnProcessPurchaseOnServer then sends it to the game server and reports a verified,
 * unverified or failed result. The steps have to run in this order, because each one reads the
 * field the step before it filled.
 */
using System;
using System.Collections.Generic;

using Soulcraft.Authentication;
using Soulcraft.Helpers;
using Soulcraft.Network;

using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;

using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Tracker;

namespace Soulcraft.Billing.Fortumo {
	public class PurchaseManagerFortumo : PurchaseManager<RawPayment> {
		/// <summary>
		/// Queue of payments waiting to be consumed; the entry at index 0 is taken first.
		/// </summary>
		private List<RawPayment> unconsumedPurchases;

        /// <summary>
        /// Set by OnCheckPurchases and cleared by OnConsumePurchase. consumedPurchase keeps the
        /// payment for the server request, which runs later inside a callback.
        /// </summary>
        private RawPayment purchaseToConsume;
        private RawPayment consumedPurchase;
        
		public PurchaseManagerFortumo()
			: base() {
			this.unconsumedPurchases = new List<RawPayment>();
		}

		protected override void OnPurchase(string productId) {
			bool purchaseSuccess = false;

			if(!purchaseSuccess) {
				BuyGoldPopup goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
				goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseFailed));
			}
		}

		protected override void OnPurchaseSuccess(RawPayment data) {
			OnCheckPurchases(false);
		}

		/// <summary>
		/// With fromGoldPacksPage true, the method only reports whether a payment is waiting and
		/// consumes nothing. Otherwise the popup shows progress and the first queued payment is
		/// consumed. For example, with two queued payments and false, one is removed and the other
		/// stays for the next check.
		/// </summary>
		protected override void OnCheckPurchases(bool fromGoldPacksPage) {
			if(!fromGoldPacksPage) {
				BuyGoldPopup goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
				goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.StatusCheckPurchases));
			}

			if(unconsumedPurchases.Count > 0) {
				if(fromGoldPacksPage) {
					GoldPacksPage goldPacksPage = Program.RootScene.GetUIInstance<GoldPacksPage>();
					goldPacksPage.AddCommand(new CommandOne<GoldPacksMessage, PurchaseServices>(GoldPacksMessage.UnconsumedPurchaseAvailable, PurchaseServices.Fortumo));
					return;
				} else {
					purchaseToConsume = unconsumedPurchases[0];
					unconsumedPurchases.RemoveAt(0);
					OnConsumePurchase();
					return;
				}
			} else {
				if(!fromGoldPacksPage) {
					BuyGoldPopup goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
					goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.NoPurchaseFound));
					Log.Info("OnCheckPurchases: Show error, and allow to try again.");
				} else {
					GoldPacksPage goldPacksPage = Program.RootScene.GetUIInstance<GoldPacksPage>();
					goldPacksPage.AddCommand(new Command<GoldPacksMessage>(GoldPacksMessage.NoUnconsumedPurchaseAvailable));
				}
			}
		}

		protected override void OnConsumePurchase() {
			BuyGoldPopup goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
			goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.StatusConsumingPurchase));
			List<string> goldObtainedText = new List<string>();
			goldObtainedText.Add(purchaseToConsume.Amount);
			goldObtainedText.Add(purchaseToConsume.Price);
			// The list holds Amount first and Price second, both as strings, for the popup to
			// display.
			goldPopup.AddCommand(new CommandOne<GoldPopupMessage, List<string>>(GoldPopupMessage.StatusConsumingPurchase, goldObtainedText));
			consumedPurchase = purchaseToConsume;
			purchaseToConsume = null;
			OnProcessPurchaseOnServer();
		}

		protected override void OnProcessPurchaseOnServer() {
			BuyGoldPopup goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
			goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.StatusProcessingPurchaseOnServer));

			Authenticator auth = Program.RootScene.Authenticator;
			// When network operation is not allowed, the popup gets ProcessOnServerLoginFailed and
			// consumedPurchase stays set.
			if(!auth.AllowNetworkOperation()) {
				Log.Info("OnProcessPurchaseOnServer: Could not login to Server");
				goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ProcessOnServerLoginFailed));
				return;
			}

			// The callback receives null when login fails. The request, the wait and the result
			// reporting all happen inside it.
			auth.ConnectToSoulcraft(delegate(SCClient client) {
				if(client != null) {
					// Player level and the next campaign level id (last solved + 1) default to 0
					// when no player is loaded; for example, a last solved id of 4 sends 5.
					UserData userData = new UserData(
						Tracker.Instance.Config.UserId,
						Tracker.Instance.Config.Version,
						Tracker.Instance.Config.Platform,
						(Program.RootScene.Player != null) ? Program.RootScene.Player.Level : 0,
						(Program.RootScene.Player != null) ? Program.RootScene.Player.LastSolvedCampaignLevel.LevelId + 1 : 0
					);
					client.SendPurchasesFortumo(consumedPurchase.MSISDN, consumedPurchase.Signature, consumedPurchase.PublicId, userData);

					// On timeout, errors are tracked here because the early return skips the
					// tracking call at the end of the callback.
					if(!client.BlockUntilPurchaseResponse(NetworkHelper.DefaultLongTimeout)) {
						Log.Warning("OnProcessPurchaseOnServer: Server timed out");
						goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ProcessOnServerLoginFailed));
						TrackingHelper.TrackErrorData(auth.ErrorData);
						return;
					}

					// Both branches queue SyncSavegame before the final status, so the savegame is
					// synced whether or not the server verified the purchase.
					if(client.GetProcessPurchaseResult()) {
						Log.Info("OnProcessPurchaseOnServer: We have some verified purchase :)");
						goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.SyncSavegame));
						goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseFinishedSuccessful));
					} else {
						Log.Info("OnProcessPurchaseOnServer: No verified purchase - duplicate or signature fail!");
						goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.SyncSavegame));
						goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseFinishedMaybeSuccessful));
					}
				} else {
					Log.Info("OnProcessPurchaseOnServer: Could not login to Server");
					goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ProcessOnServerLoginFailed));
				}

				TrackingHelper.TrackErrorData(auth.ErrorData);
			});
		}

		public override void Dispose() {
			base.Dispose();
		}
	}

    /// <summary>
    /// Payment record kept entirely as strings. The flow reads Amount and Price for display, and
    /// MSISDN, Signature and PublicId for the server request.
    /// </summary>
    public class RawPayment : IPurchase {
        public string ServiceId;
        public string CuId;
        public string Signature;
        public string Amount;
        public string Price;
        public string MSISDN;
        public string PublicId;
        
        
        public RawPayment() : base() {
        }
    }
}
