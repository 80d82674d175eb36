/*
 * Talks to the store's in-app billing service over a raw Binder. Connect binds the service, and
 * OnServiceConnected stores the IBinder in remote and calls the caller's delegate. Every query
 * method checks remote first, then writes the interface token, API version, package name and its
 * own arguments into a Parcel. It runs a numbered transaction and reads an exception marker
 * followed by the reply. Purchase only launches the store's buy screen; the outcome comes back
 * through HandleActivityResult, which posts a command to the default purchase service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.App;
using Android.Runtime;

using Delta.Platforms.MonoDroid;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Threading;
using Soulcraft.Helpers;

using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups.Menu;

namespace Soulcraft.Billing.Android {
	public class BillingService : Java.Lang.Object, IServiceConnection {
		/// <summary>
		/// Written first into every request Parcel; by Binder convention the service checks it
		/// against its own interface before reading the arguments.
		/// </summary>
		private const string Descriptor = "com.android.vending.billing.IInAppBillingService";
		/// <summary>
		/// The transaction codes select the remote method and have to match the numbering of the
		/// service's interface definition.
		/// </summary>
		private const int TransactionIsBillingSupported = 1;
		private const int TransactionGetSkuDetails = 2;
		private const int TransactionGetBuyIntent = 3;
		private const int TransactionGetPurchases = 4;
		private const int TransactionConsumePurchase = 5;

		private const string ServiceBind = "com.android.vending.billing.InAppBillingService.BIND";
		private const int ApiVersion = 3;
		private const string PurchaseType = "inapp";
		private const string PackageName = "de.welvofen.soulcraft2";

		private const string ResponseCodeKey = "RESPONSE_CODE";
		private const string BuyIntentKey = "BUY_INTENT";
		private const string InappPurchaseDataKey = "INAPP_PURCHASE_DATA";
		private const string InappDataSignatureKey = "INAPP_DATA_SIGNATURE";
		private const string ItemIdListKey = "ITEM_ID_LIST";
		private const string DetailsListKey = "DETAILS_LIST";

		private const string InappPurchaseItemListKey = "INAPP_PURCHASE_ITEM_LIST";
		private const string InappPurchaseDataListKey = "INAPP_PURCHASE_DATA_LIST";
		private const string InappDataSignatureListKey = "INAPP_DATA_SIGNATURE_LIST";
		private const string InappContinuationTokenKey = "INAPP_CONTINUATION_TOKEN";


		private Context context;
		private IBinder remote;
		/// <summary>
		/// Incremented before each use, so the first purchase uses request code 1.
		/// </summary>
		private int requestCode;

		private ServiceConnectedDelegate onExternalServiceConnected;

		public BillingService(Context context) {
			this.context = context;
			this.remote = null;
			// The handler is assigned on the activity type rather than on an instance, so creating
			// a BillingService replaces any activity-result handler set earlier.
			MonoDroidActivity.OnHandleActivityResult = HandleActivityResult;
		}

		/// <summary>
		/// BindService only reports that binding was started. remote stays null, and every query
		/// fails, until OnServiceConnected runs.
		/// </summary>
		public bool Connect(ServiceConnectedDelegate connectedDelegate) {
			onExternalServiceConnected = connectedDelegate;
			Intent serviceIntent = new Intent(ServiceBind);
			serviceIntent.SetPackage("com.android.vending");
			return context.BindService(serviceIntent, this, Bind.AutoCreate);
		}

		public void Disconnect() {
			Log.Info("Disconnecting from BillingService V3");
			// Unbinding happens only while remote is set, so a second Disconnect call does
			// nothing.
			if (remote != null) {
				if (context != null) {
					context.UnbindService(this);
				}
				remote = null;
			}
		}

		public void OnServiceConnected(ComponentName name, IBinder service) {
			Log.Info("BillingService V3 connected");
			this.remote = service;

			if(onExternalServiceConnected != null) {
				onExternalServiceConnected();
			}
		}

		public void OnServiceDisconnected(ComponentName name) {
			Log.Info("BillingService V3 disconnected");
			// With remote cleared, every query returns its failure value until the service
			// connects again.
			remote = null;
		}

		public bool IsBillingSupported() {
			if (remote == null) {
				Log.Info("IsBillingSupported: BillingService not connected!");
				return false;
			}

			try {
				int code;
				Parcel data = Parcel.Obtain();
				Parcel reply = Parcel.Obtain();
				try {
					data.WriteInterfaceToken(Descriptor);
					data.WriteInt(ApiVersion);
					data.WriteString(PackageName);
					data.WriteString(PurchaseType);
					remote.Transact(TransactionIsBillingSupported, data, reply, 0);

					// ReadException throws if the remote side reported an exception; the outer
					// catch turns that into false.
					reply.ReadException();
					code = reply.ReadInt();
				} finally {
					reply.Recycle();
					data.Recycle();
				}

				if (code != (int)ResponseCode.Ok) {
					Log.Info("IsBillingSupported failed: Code: " + code);
					return false;
				}
				return true;
			} catch (Exception ex) {
				Log.Info("IsBillingSupported exception: " + ex.Message);
				return false;
			}
		}

		public List<JsonSkuDetails> GetSkuDetails(List<String> productIdList) {
            List<JsonSkuDetails> jsonSkuDetailsList = new List<JsonSkuDetails>();
			if (remote == null) {
				Log.Info("GetSkuDetails: BillingService not connected!");
                return jsonSkuDetailsList;
			}

			// The requested product ids travel inside a Bundle under ITEM_ID_LIST.
			Bundle query = new Bundle();
			query.PutStringArrayList(ItemIdListKey, productIdList);

			Parcel data = Parcel.Obtain();
			Parcel reply = Parcel.Obtain();
			Bundle skuDetails = null;

			try {
				try {
					data.WriteInterfaceToken(Descriptor);
					data.WriteInt(ApiVersion);
					data.WriteString(PackageName);
					data.WriteString(PurchaseType);
					// query is always non-null at this point. The leading 1 marks a present
					// Parcelable, matching how the reply's Bundle is read back below.
					if(query != null) {
						data.WriteInt(1);
						query.WriteToParcel(data, ParcelableWriteFlags.None);
					} else {
						data.WriteInt(0);
					}
					remote.Transact(TransactionGetSkuDetails, data, reply, 0);

					reply.ReadException();
					// A non-zero int before the payload means the service sent a Bundle; zero
					// means no Bundle follows.
					if (reply.ReadInt() != 0) {
						skuDetails = (Bundle)Bundle.Creator.CreateFromParcel(reply);
					} else {
						skuDetails = null;
					}
				} finally {
					reply.Recycle();
					data.Recycle();
				}

				if(skuDetails == null) {
					Log.Info("GetSkuDetails: Could not get Purchases!");
					return jsonSkuDetailsList;
				}
				// A missing RESPONSE_CODE reads as -1, which is then compared against Ok like any
				// other code.
				int responseCode = skuDetails.GetInt(ResponseCodeKey, -1);
				if (responseCode != (int)ResponseCode.Ok) {
					Log.Info("GetSkuDetails: Could not get Purchases: " + (ResponseCode)responseCode);
					return jsonSkuDetailsList;
				}

				// Each entry is one JSON string, and entries that deserialize to null are skipped.
				// For example, three ids with one unparsable entry yield two items. An exception
				// partway through returns whatever was parsed up to that point.
				IList<string> detailsList = skuDetails.GetStringArrayList(DetailsListKey);
				foreach (string detail in detailsList) {
					JsonSkuDetails jsonSkuDetails = JsonHelper.Deserialize<JsonSkuDetails>(detail);
					if(jsonSkuDetails != null) {
						jsonSkuDetailsList.Add(jsonSkuDetails);
					}
				}
			} catch (Exception ex) {
				Log.Info("GetSkuDetails exception: " + ex.Message);
			}

			return jsonSkuDetailsList;
		}

		public bool Purchase(string sku, string developerPayload) {
			if (remote == null) {
				Log.Info("Purchase: BillingService not connected!");
				return false;
			}

			try {
                Parcel data = Parcel.Obtain();
				Parcel reply = Parcel.Obtain();
				Bundle buyIntentBundle = null;
				try {
					data.WriteInterfaceToken(Descriptor);
					data.WriteInt(ApiVersion);
					data.WriteString(PackageName);
					// In this transaction the sku comes before the purchase type, followed by the
					// developer payload, matching the argument order of the buy-intent call.
					data.WriteString(sku);
					data.WriteString(PurchaseType);
					data.WriteString(developerPayload);
					remote.Transact(TransactionGetBuyIntent, data, reply, 0);

					reply.ReadException();
					if (reply.ReadInt() != 0) {
						buyIntentBundle = (Bundle)Bundle.Creator.CreateFromParcel(reply);
					} else {
						buyIntentBundle = null;
					}
				} finally {
					reply.Recycle();
					data.Recycle();
				}

				if(buyIntentBundle == null) {
					Log.Info("Purchase: Could not get Intent!");
					return false;
				}
				int responseCode = buyIntentBundle.GetInt(ResponseCodeKey, -1);
				if (responseCode != (int)ResponseCode.Ok) {
					Log.Info("Purchase: Could not get Intent: " + (ResponseCode)responseCode);
					return false;
				}

				// BUY_INTENT holds a PendingIntent whose IntentSender launches the store's buy
				// screen.
				PendingIntent purchaseIntent = buyIntentBundle.GetParcelable(BuyIntentKey) as PendingIntent;
				if(purchaseIntent == null) {
					Log.Info("Purchase: Could not get Intent! Intent null!");
					return false;
				}
				
				// Returning true means only that the screen was started. The purchase result
				// arrives later through HandleActivityResult.
				MonoDroidActivity.Current.StartIntentSenderForResult(purchaseIntent.IntentSender, ++requestCode, new Intent(), 0, 0, 0);
			} catch (Exception ex) {
				Log.Info("Purchase exception: " + ex.Message);
				return false;
			}
			return true;
		}
        
        /// <summary>
        /// Turns the buy screen's result into a purchase command. A Canceled activity result with
        /// response UserCanceled or Error gives PurchaseCanceled, while an Ok activity result with
        /// UserCanceled gives PurchaseFailed. Null data or any other non-Ok combination also gives
        /// PurchaseFailed.
        /// </summary>
        private void HandleActivityResult(int requestCode, Result resultCode, Intent data) {
            if(data == null) {
                Log.Info("HandleActivityResult: data is null!");
                Program.RootScene.GetPurchaseService(PurchaseServices.Default).AddCommand(new Command<PurchaseCommands>(PurchaseCommands.PurchaseFailed));
                return;
            }

			int responseCode = data.GetIntExtra(ResponseCodeKey, -1);
            if (responseCode != (int)ResponseCode.Ok || resultCode != Result.Ok) {
                if(resultCode == Result.Ok) {
                    Log.Info("HandleActivityResult: Purchase failed: " + (ResponseCode)responseCode);
                } else {
                    Log.Info("HandleActivityResult: Intent failed! IntentCode: " + resultCode + " InappCode: " + (ResponseCode)responseCode);
					if(resultCode == Result.Canceled && (responseCode == (int)ResponseCode.UserCanceled || responseCode == (int)ResponseCode.Error)) {
                        Program.RootScene.GetPurchaseService(PurchaseServices.Default).AddCommand(new Command<PurchaseCommands>(PurchaseCommands.PurchaseCanceled));
                        return;
					}
                }
                Program.RootScene.GetPurchaseService(PurchaseServices.Default).AddCommand(new Command<PurchaseCommands>(PurchaseCommands.PurchaseFailed));
                return;
            }

            // The purchase JSON and its signature come straight from the intent extras and are
            // passed on unparsed.
            string purchaseData = data.GetStringExtra(InappPurchaseDataKey);
            string signature = data.GetStringExtra(InappDataSignatureKey);

            Program.RootScene.GetPurchaseService(PurchaseServices.Default).AddCommand(new CommandOne<PurchaseCommands, RawPurchase>(PurchaseCommands.PurchaseSuccess, new RawPurchase("unknown", purchaseData, signature)));
        }

		public List<RawPurchase> GetPurchases(string continuationToken) {
            List<RawPurchase> purchaseDataList = new List<RawPurchase>();
			if (remote == null) {
				Log.Info("GetPurchases: BillingService not connected!");
                return purchaseDataList;
			}

			try {
				Parcel data = Parcel.Obtain();
				Parcel reply = Parcel.Obtain();
				Bundle ownedItems = null;
				try {
					data.WriteInterfaceToken(Descriptor);                                          
					data.WriteInt(ApiVersion);                                                    
					data.WriteString(PackageName);
					data.WriteString(PurchaseType);
					// The continuation token is sent exactly as given. Only the one page that the
					// service returns for it is read below.
					data.WriteString(continuationToken);
					remote.Transact(TransactionGetPurchases, data, reply, 0);

					reply.ReadException();
					if (reply.ReadInt() != 0) {
						ownedItems = (Bundle)Bundle.Creator.CreateFromParcel(reply);
					} else {
						ownedItems = null;
					}
				} finally {
					reply.Recycle();
					data.Recycle();
				}

				if(ownedItems == null) {
					Log.Info("GetPurchases: Could not get Purchases!");
                    return purchaseDataList;
				}
				int responseCode = ownedItems.GetInt(ResponseCodeKey, -1);
				if (responseCode != (int)ResponseCode.Ok) {
					Log.Info("GetPurchases: Could not get Purchases: " + (ResponseCode)responseCode);
                    return purchaseDataList;
				}

				// The three lists are parallel, so index i of each describes the same purchase.
				// For example, two owned items produce entries built from index 0 and index 1 of
				// every list.
				IList<string> productIdList = ownedItems.GetStringArrayList(InappPurchaseItemListKey);
				IList<string> purchaseDataStringList = ownedItems.GetStringArrayList(InappPurchaseDataListKey);
				IList<string> signatureList = ownedItems.GetStringArrayList(InappDataSignatureListKey);
				
				for(int i = 0; i < purchaseDataStringList.Count; ++i) {
                    purchaseDataList.Add(new RawPurchase(productIdList[i], purchaseDataStringList[i], signatureList[i]));
				}
			} catch (Exception ex) {
				Log.Info("Purchase exception: " + ex.Message);
			}

			return purchaseDataList;
		}

		/// <summary>
		/// Consumes a purchase by its token. No purchase type is sent here, and the reply is a bare
		/// int response code rather than a Bundle.
		/// </summary>
		public bool ConsumePurchase(string purchaseToken) {
			if(remote == null) {
				Log.Info("ConsumePurchase: BillingService not connected!");
				return false;
			}

			try {
                Parcel data = Parcel.Obtain();
				Parcel reply = Parcel.Obtain();
				int response;
				try {
					data.WriteInterfaceToken(Descriptor);
					data.WriteInt(ApiVersion);
					data.WriteString(PackageName);
					data.WriteString(purchaseToken);

					remote.Transact(TransactionConsumePurchase, data, reply, 0);
					reply.ReadException();
					response = (int)reply.ReadInt();
				} finally {
					reply.Recycle();
					data.Recycle();
				}

				if(response != (int)ResponseCode.Ok) {
					Log.Info("ConsumePurchase: Could not consume purchase: " + (ResponseCode)response);
					return false;
				}
			} catch (Exception ex) {
				Log.Info("ConsumePurchase exception: " + ex.Message);
				return false;
			}
			return true;
		}
    }
}
