namespace Soulcraft.Billing.Android;

using System.Threading;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Tracker;
using global::Android.BillingClient.Api;
using Soulcraft.Helpers;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;

/// <summary>
/// Purchases through Play Billing. A purchase the store reports is consumed, then sent to the
/// game server, which verifies it and grants its gold with the next stored savegame; every step
/// reports to the gold popup as a queued command.
/// </summary>
public class PurchaseManagerAndroid : PurchaseManager<RawPurchase>
{
    #region Members
    private readonly BillingSupport billing;
    /// <summary>
    /// The store's purchase that is consumed next; it stays set when consuming fails, so a retry
    /// consumes the same one.
    /// </summary>
    private RawPurchase purchaseToConsume;
    /// <summary>
    /// Set after consuming; the server step sends it.
    /// </summary>
    private RawPurchase consumedPurchase;
    #endregion Members

    #region Construction
    public PurchaseManagerAndroid(MonoDroidActivity activity)
    {
        this.billing = new BillingSupport(activity);
    }
    #endregion Construction

    #region Purchase steps
    protected override void OnPurchase(string productId)
    {
        Thread thread = new Thread(() =>
        {
            if (!this.billing.Purchase(productId))
            {
                Program.RootScene.GetUIInstance<BuyGoldPopup>().AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseFailed));
            }
        });
        thread.IsBackground = true;
        thread.Start();
    }

    protected override void OnPurchaseSuccess(RawPurchase data)
    {
        this.OnCheckPurchases(false);
    }

    /// <summary>
    /// Looks for the store's last purchase that was not consumed yet. The gold packs page is only
    /// told whether there is one; the popup goes on to consume it.
    /// </summary>
    protected override void OnCheckPurchases(bool fromGoldPacksPage)
    {
        BuyGoldPopup goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
        if (!fromGoldPacksPage)
        {
            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.StatusCheckPurchases));
        }

        RawPurchase purchase = this.billing.GetLastPurchase();
        bool unconsumed = purchase != null && purchase != this.consumedPurchase;
        if (fromGoldPacksPage)
        {
            GoldPacksPage goldPacksPage = Program.RootScene.GetUIInstance<GoldPacksPage>();
            goldPacksPage.AddCommand(unconsumed
                ? new CommandOne<GoldPacksMessage, PurchaseServices>(GoldPacksMessage.UnconsumedPurchaseAvailable, PurchaseServices.Default)
                : new Command<GoldPacksMessage>(GoldPacksMessage.NoUnconsumedPurchaseAvailable));
        }
        else if (unconsumed)
        {
            this.purchaseToConsume = purchase;
            this.OnConsumePurchase();
        }
        else
        {
            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.NoPurchaseFound));
        }
    }

    protected override void OnConsumePurchase()
    {
        BuyGoldPopup goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
        goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.StatusConsumingPurchase));
        goldPopup.AddCommand(new CommandOne<GoldPopupMessage, string>(GoldPopupMessage.StatusConsumingPurchasePackage, this.purchaseToConsume.ProductId));

        JsonVerifiedPurchase purchaseData = JsonHelper.Deserialize<JsonVerifiedPurchase>(this.purchaseToConsume.PurchaseInformation);
        if (purchaseData == null || string.IsNullOrEmpty(purchaseData.purchaseToken))
        {
            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ConsumeJsonParseFailed));
            return;
        }

        if (!this.billing.ConsumePurchase(purchaseData.purchaseToken))
        {
            Log.Info("OnConsumePurchase: Show error, and allow to try again.");
            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ConsumeFailed));
            return;
        }

        this.consumedPurchase = this.purchaseToConsume;
        this.purchaseToConsume = null;
        this.OnProcessPurchaseOnServer();
    }

    /// <summary>
    /// Sends the consumed purchase to the game server, which verifies it.
    /// </summary>
    protected override void OnProcessPurchaseOnServer()
    {
        BuyGoldPopup goldPopup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
        goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.StatusProcessingPurchaseOnServer));

        Soulcraft.Authentication.Authenticator auth = Program.RootScene.Authenticator;
        if (this.consumedPurchase == null || !auth.AllowNetworkOperation())
        {
            Log.Info("OnProcessPurchaseOnServer: Could not login to Server");
            goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ProcessOnServerLoginFailed));
            return;
        }

        auth.ConnectToSoulcraft(client =>
        {
            if (client != null)
            {
                UserData userData = new UserData(Tracker.Instance.Config.UserId, Tracker.Instance.Config.Version, Tracker.Instance.Config.Platform,
                    Program.RootScene.Player == null ? 0 : Program.RootScene.Player.Level,
                    Program.RootScene.Player == null ? 0 : Program.RootScene.Player.LastSolvedCampaignLevel.LevelId + 1);
                client.SendPurchases(this.consumedPurchase.PurchaseInformation, this.consumedPurchase.Signature, userData);
                if (!client.BlockUntilPurchaseResponse(NetworkHelper.DefaultLongTimeout))
                {
                    Log.Warning("OnProcessPurchaseOnServer: Server timed out");
                    goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ProcessOnServerLoginFailed));
                    TrackingHelper.TrackErrorData(auth.ErrorData);
                    return;
                }

                goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.SyncSavegame));
                goldPopup.AddCommand(new Command<GoldPopupMessage>(client.GetProcessPurchaseResult()
                    ? GoldPopupMessage.PurchaseFinishedSuccessful
                    : GoldPopupMessage.PurchaseFinishedMaybeSuccessful));
            }
            else
            {
                Log.Info("OnProcessPurchaseOnServer: Could not login to Server");
                goldPopup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.ProcessOnServerLoginFailed));
            }
            TrackingHelper.TrackErrorData(auth.ErrorData);
        });
    }

    /// <summary>
    /// Hands the store's prices to the menu, as the other stores do.
    /// </summary>
    protected override void OnGetAvailablePurchases()
    {
        foreach (SkuDetails details in this.billing.SkuDetails)
        {
            Program.RootScene.AddCommand(new CommandTwo<UIMessage, string, string>(UIMessage.GoldPriceResponse, details.Sku, details.Price));
        }
    }
    #endregion Purchase steps
}
