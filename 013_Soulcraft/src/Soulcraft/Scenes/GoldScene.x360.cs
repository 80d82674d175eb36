/*
 * Runs the gold shop screen: six purchase buttons, a free-reward button and a like-reward button
 * are bound from the GoldshopScene layout. Each time the scene opens, a background thread logs in
 * and reconciles the local account with the server's savegame. Purchase clicks go to the purchase
 * service, and SetPackagePrice later fills in the shown price of each pack by item identifier.
 * BlockInput and the onSync flag are held for the length of the sync, and Draw shows a spinning
 * save icon while syncing or while the account is saving. Open turns off the home-press kill, and
 * Close turns it back on.
 */
using System;
using BralaVan;
using Delta.InputSystem;
using Delta.Multimedia;
using Delta.Platforms.MonoDroid;
using Delta.Rendering.Basics.Fonts;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using HoneyTracks;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Helpers;
using Soulcraft.I18n;
using Soulcraft.Network;
using Soulcraft.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Widgets;
using Delta.Rendering.Basics.Materials;

namespace Soulcraft.Scenes
{
    public class GoldScene : SoulcraftScene
    {
        #region Fields

        private Delta.Rendering.Basics.Materials.Material2DColored ioEffect;
        private Rectangle ioEffectDrawArea;

        /// <summary>
        /// Eight fixed slots. Indices 0 to 5 are purchase packs, 6 is the free reward and 7 is the
        /// like reward; Open reaches 6 and 7 by index.
        /// </summary>
        private GoldShopButton[] buttons;

        /// <summary>
        /// True while the sync thread runs. It is written from that thread and read by Draw.
        /// </summary>
        private bool onSync;

        private bool checkedPackagePrices = false;

        #endregion

        #region Constructors

        public GoldScene()
            : base(Scenes.GoldScene)
        {
            Load("GoldshopScene");

            //pick up
            this.buttons = new GoldShopButton[8];

            // Each named child must exist in the layout as a GoldShopButton, because the next line
            // dereferences the result of the as-cast.
            this.buttons[0] = this.GetChild("GoldShopButton") as GoldShopButton;
            this.buttons[0].ItemIdentifier = "goldpack1";
            this.buttons[0].Currency = "USD";
            this.buttons[0].Clicked += this.BuyButton_Clicked;

            this.buttons[1] = this.GetChild("GoldShopButton1") as GoldShopButton;
            this.buttons[1].ItemIdentifier = "goldpack2";
            this.buttons[1].Currency = "USD";
            this.buttons[1].Clicked += this.BuyButton_Clicked;

            this.buttons[2] = this.GetChild("GoldShopButton2") as GoldShopButton;
            this.buttons[2].ItemIdentifier = "goldpack3";
            this.buttons[2].Currency = "USD";
            this.buttons[2].Clicked += this.BuyButton_Clicked;

            this.buttons[3] = this.GetChild("GoldShopButton3") as GoldShopButton;
            this.buttons[3].ItemIdentifier = "goldpack4";
            this.buttons[3].Currency = "USD";
            this.buttons[3].Clicked += this.BuyButton_Clicked;

            this.buttons[4] = this.GetChild("GoldShopButton4") as GoldShopButton;
            this.buttons[4].ItemIdentifier = "goldpack5";
            this.buttons[4].Currency = "USD";
            this.buttons[4].Clicked += this.BuyButton_Clicked;

            this.buttons[5] = this.GetChild("GoldShopButton5") as GoldShopButton;
            this.buttons[5].ItemIdentifier = "goldpack6";
            this.buttons[5].Currency = "USD";
            this.buttons[5].Clicked += this.BuyButton_Clicked;

            this.buttons[6] = this.GetChild("GoldFreeButton") as GoldShopButton;
            // Starts hidden; Open decides each time whether to show it.
            this.buttons[6].State = ControlState.Invisible;
            this.buttons[6].Clicked += new ControlInputEvent(PickReward_Clicked);

            this.buttons[7] = this.GetChild("GoldFacebookButton") as GoldShopButton;
            this.buttons[7].Clicked += new ControlInputEvent(LikeOnFacebook_Clicked);

            this.ioEffect = new Material2DColored("Saving");
            this.ioEffect.DrawLayer = Delta.Rendering.Enums.RenderLayer.OverlayText;
            Size ioEffectSize = new Size(0.078125f, 0.078125f);
            // The icon's top-left corner is 1.5 sizes up and left of the bottom-right corner. With
            // a size of 0.078125 that is 0.1171875 back on each axis, leaving a margin of half a
            // size (about 0.039) to the right and bottom edges.
            this.ioEffectDrawArea = new Delta.Utilities.Datatypes.Rectangle(Screen.Area.BottomRight - (Point)(ioEffectSize * 1.5f), ioEffectSize);
        }

        #endregion

        #region Methods

        public override void Preload()
        {
            // Preloads every bound button and the spinner material, skipping any that are null.
            base.Preload();
            
            if (buttons != null)
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i] != null)
                    {
                        buttons[i].Preload();
                    }
                }
            }
            
            if (ioEffect != null)
                Preloader.PreloadMaterial(ioEffect.Name);
        }

        public override void Open()
        {
            base.Open();

            // Hidden by default. It is shown only when account data exists and the like reward has
            // not been claimed.
            this.buttons[7].State = ControlState.Invisible;
            if (this.MasterScene != null && this.MasterScene.AccountData != null && !this.MasterScene.AccountData.LikeOnFacebook)
                this.buttons[7].State = ControlState.Enabled;

            this.buttons[6].State = ControlState.Invisible;
            // The free-reward button is shown only when it carries a positive gold amount.
            if (this.buttons[6].Gold > 0)
                this.buttons[6].State = ControlState.Enabled;

            // Filled by the sync thread and used only inside it.
            AccountData serverAccountData = null;
            LoginData loginData = this.MasterScene.LoginData;
            // Only validated login data starts a sync. Otherwise the user is told to log in, and
            // dismissing the message runs BackExecute.
            if (loginData != null && loginData.UserdataValidated)
            {
                // Both flags are set before the thread starts. Every return path of the thread
                // clears them again.
                onSync = true;
                BlockInput = true;
                this.ioEffect.StopAnimation();
                this.ioEffect.StartAnimation(true);

                System.Threading.ThreadStart buyingStart = new System.Threading.ThreadStart(() =>
                {
                    // The thread opens its own client with the stored username and hashed
                    // password, and disposes it before each return.
                    SCClient synClient = new SCClient(NetworkHelper.SoulcraftServerAdress, NetworkHelper.SoulcraftServerPort, loginData.Username, loginData.HashedPassword, false);
                    bool networkConnected = synClient.BlockUntilAuthenticated(NetworkHelper.DefaultTimeout);
                    if (!networkConnected)
                    {
                        synClient.Dispose();

                        MessageBox.Show("ERROR", "Could not login to Server", MessageButton.OK);
                        BlockInput = false;
                        onSync = false;
                        return;
                    }

                    // A savegame is requested only after authentication has succeeded, and the
                    // thread waits up to the long timeout for it.
                    synClient.SendLoadSavegame();
                    bool loadedSuccessfully = synClient.BlockUntilSavegameAvailable(NetworkHelper.DefaultLongTimeout);
                    if (!loadedSuccessfully)
                    {
                        synClient.Dispose();

                        MessageBox.Show("ERROR", "Could not retrieve Savegame", MessageButton.OK);
                        BlockInput = false;
                        onSync = false;
                        return;
                    }

                    serverAccountData = synClient.GetSaveGame();

                    // If the local account data is gone by now, there is nothing to compare and
                    // the thread ends.
                    if (this.MasterScene.AccountData == null)
                    {
                        synClient.Dispose();
                        onSync = false;
                        BlockInput = false;
                        return;
                    }

                    // No server save, or equal sync timestamps, means the local copy is kept: its
                    // timestamp is moved to now, it is saved locally and then uploaded. A failed
                    // upload only shows a message.
                    if (serverAccountData == null || (serverAccountData != null && this.MasterScene.AccountData.SyncTimeStamp == serverAccountData.SyncTimeStamp))
                    {
                        this.MasterScene.AccountData.UpdateSyncTimeToNow();
                        this.MasterScene.AccountData.Save();

                        synClient.SendStoreSavegame(MasterScene.GetAccountXmlText());
                        if (!synClient.BlockUntilSavegameSent(NetworkHelper.DefaultLongTimeout))
                        {
                            MessageBox.Show("ERROR", "Could not store savegame on Server", MessageButton.OK);
                        }
                    }
                    else
                    {
                        // Differing timestamps hand the server copy to the master scene and switch
                        // to SyncScene without uploading.
                        this.MasterScene.ServerAccountData = serverAccountData;
                        this.MasterScene.Next(Scenes.SyncScene);
                    }

                    synClient.Dispose();

                    onSync = false;
                    BlockInput = false;

                    return;
                });
                System.Threading.Thread buyingThread = new System.Threading.Thread(buyingStart);
                buyingThread.Start();
            }
            else
            {
                MessageBox.Show("ERROR", "Please login to use the shop!", MessageButton.OK, (MessageResult result) =>
                {
                    this.BackExecute();
                });
            }
            
            // turn off back button killing application
            MonoDroidActivity.KillOnHomePress = false;
        }

        public override void Close()
        {
            // The base close runs first, then the home-press kill is turned back on.
            base.Close();

            // turn on back button killing application if main menu is hit
            MonoDroidActivity.KillOnHomePress = true;
        }

        protected override void Draw()
        {
            base.Draw();

            // The spinner draws while the account is saving or a sync is running.
            if ((MasterScene != null && MasterScene.AccountData != null && this.MasterScene.AccountData.IOState == IOState.Saving)
                || onSync)
            {
                if (ioEffect != null)
                    ioEffect.Draw(this.ioEffectDrawArea, 0.0f);
            }
        }

        /// <summary>
        /// Sets the price text on the first button whose identifier matches itemId. An unknown id
        /// changes nothing.
        /// </summary>
        public void SetPackagePrice(string itemId, string priceString)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] != null && buttons[i].ItemIdentifier.Equals(itemId))
                {
                    buttons[i].CostAndCurrency = priceString;
                    break;
                }
            }
        }
        
        #endregion

        #region Events

        /// <summary>
        /// Starts a purchase for the clicked pack; nothing happens without account data.
        /// </summary>
        private void BuyButton_Clicked(BaseUIElement sender, Command inputData)
        {
            if (this.MasterScene.AccountData != null)
            {
                GoldShopButton button = sender as GoldShopButton;

                // A sender that is not a GoldShopButton, or one with an empty identifier, is
                // skipped.
                if (button != null && button.ItemIdentifier != "")
                {
                    // A false return from RequestPurchase shows a warning.
                    if (!this.MasterScene.PurchaseService.RequestPurchase(button.ItemIdentifier, null))
                    {
                        MessageBox.Show("Warning", "Billing not supported/can not connect", MessageButton.OK);
                    }

                    // The thank-you notice and both tracking events follow whether or not the
                    // request was accepted.
                    MessageBox.Show("Thanks", Language.Get("notification_buying"), MessageButton.OK);

                    //tracking
                    Tracking.GetInstance().TrackFeatureUsage("Buy", "Gold", button.ItemIdentifier, 1);
                    // The second event records the pack against the player's current level.
                    Tracking.GetInstance().TrackFeatureUsage("Buy", button.ItemIdentifier, this.MasterScene.Player.Level.ToString(), 1);
                }
            }

            inputData.IsHandled = true;
        }

        private void PickReward_Clicked(BaseUIElement sender, Command inputData)
        {
            // Only consumes the click; no reward is granted here.
            inputData.IsHandled = true;
        }

        private void LikeOnFacebook_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;

            if (this.MasterScene.AccountData != null)
            {
                GoldShopButton button = sender as GoldShopButton;

                if (button != null)
                {
                    // Gold is unwrapped to long, the button's amount is added, and the sum is
                    // wrapped again as SecureLong. For example, 999 plus a button worth 50 gives
                    // 1049.
                    this.MasterScene.AccountData.Gold = (SecureLong)((long)this.MasterScene.AccountData.Gold + button.Gold);
                    // The stats are refreshed right after the gold change.
                    this.UpdatePlayerStats();

                    // The saved flag keeps Open from showing this button again.
                    this.MasterScene.AccountData.LikeOnFacebook = true;
                    this.MasterScene.AccountData.Save();

                    string pageAddress = "http://www.facebook.com/ExampleGamePage";
                    // Opens the page and hides the button for the rest of this visit.
                    BralaVan.Application.Window.OpenWebsite(pageAddress);
                    button.State = ControlState.Invisible;

                    //tracking
                    Tracking.GetInstance().TrackFeatureUsage("LikeOn", "Facebook", "", 1);
                }
            }
        }

        /// <summary>
        /// Arriving from LevelEndScene goes to MainScene; any other origin returns to the previous
        /// scene.
        /// </summary>
        protected override void BackExecute()
        {
            if (this.MasterScene.PreviousScene == Scenes.LevelEndScene)
            {
                this.MasterScene.Next(Scenes.MainScene);
            }
            else
            {
                this.MasterScene.Previous();
            }
        }

        #endregion

        /// <summary>
        /// Manual check of the scene: it builds an AccountData with three characters and 999 gold,
        /// opens a GoldScene and starts the application loop with an empty delegate.
        /// </summary>
        public static class Tests
        {
            static BralaVan.Dynamic.RunDelegate gd;
            public static void TestScenes()
            {
                Soulcraft.Entities.Units.Player.BasePlayer player = new Soulcraft.Entities.Units.Player.Angel();
                AccountData accData = new AccountData();
                accData.CharacterList.Add(player);
                accData.Gold = 999;

                player = new Soulcraft.Entities.Units.Player.Demon();
                accData.CharacterList.Add(player);

                player = new Soulcraft.Entities.Units.Player.Human();
                accData.CharacterList.Add(player);

                accData.Gold = 999;

                GoldScene gs = new GoldScene();
                gs.Open();

                BralaVan.Application.Start(delegate { });
            }
        }
    }
}
