using System;

using Soulcraft.Engine;
using Soulcraft.Engine.Animation;
using Soulcraft.Entities;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer;
using Soulcraft.Player;
using Soulcraft.Skills;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Widgets;

using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Cameras;
using Delta.Rendering.Effects;
using Delta.Rendering.Enums;
using Delta.Rendering.Models;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes;
using Delta.InputSystem;
using Soulcraft.I18n;

namespace Soulcraft.Scenes
{
    public class MainScene : SoulcraftScene
    {
        NewsWidget news;
        LookAtCamera cam;

        LogoutButton loginButton;
        ChangeCharacterButton changeCharacterButton;

        Button singleplayerButton;
        Button multiplayerButton;

        Button shopButton;
        Button goldshopButton;

        Button inventoryButton;
        ExitButton exitButton;

        public MainScene()
            : base(Scenes.MainScene)
        {
            Load("MainScene");
  
            singleplayerButton = GetChild("singleplayerButton") as Button;
            multiplayerButton = GetChild("multiplayerButton") as Button;
            multiplayerButton.Clicked += MultiplayerButton_Clicked;

            inventoryButton = GetChild("inventoryButton") as Button;

            shopButton = GetChild("shopButton") as Button;
            goldshopButton = GetChild("goldshopButton") as Button;

            OptionsButton settings = GetChild("OptionsButton") as OptionsButton;

            singleplayerButton.Clicked += PlayButton_Clicked;
            inventoryButton.Clicked += InventoryButton_Clicked;
            shopButton.Clicked += ShopButton_Clicked;
            goldshopButton.Clicked += GoldButton_Clicked;
            settings.Clicked += SettingsButton_Clicked;

            loginButton = GetChild("loginButton") as LogoutButton;
            loginButton.Clicked += LoginButton_Clicked;

            changeCharacterButton = GetChild("changeCharacterButton") as ChangeCharacterButton;
            changeCharacterButton.Clicked += ChangeCharacterButton_Clicked;

            FeedbackButton community = GetChild("FeedbackButton") as FeedbackButton;
            community.Clicked += FeedbackButton_Clicked;

            news = GetChild("NewsWidget") as NewsWidget;
            news.Visible = false;

			exitButton = new ExitButton();
			exitButton.Layer = RenderLayer.Overlay;
			exitButton.Clicked += ExitClicked;
			Add (exitButton);

            NewsData data = new NewsData();
            if (data.Load())
            {
                news.SetNewsData(data);
            }

            UseBackbutton = false;
        }

        public override void Preload()
        {
            base.Preload();
            if (news != null) news.Preload();
            Preloader.PreloadMesh("Angel");
        }

        public override void Open()
        {
            base.Open();

            if(MasterScene.Player != null)
            {
                if (MasterScene.PlayerModel != null && MasterScene.PlayerModel.Animation != null)
                {
                    Animation animation = MasterScene.Player.GetAnimation("MenuIdle");

                    if (animation != null)
                    {
                        MasterScene.PlayerModel.Animation.BlendAnimation(
                            animation.Name,
                            animation.StartFrame,
                            animation.EndFrame,
                            animation.FrameRate,
                            true, 0, false);
                    }

                    cam = new LookAtCamera(
                        (new Vector(1.0f, -6.5f, 0.35f)),
                        (new Vector(-1.0f, 0.0f, 1.35f)));
                    cam.FOV *= 0.5f;
                    cam.IsLocked = true;
                    Light.Direction = Vector.Normalize(new Vector(-1, -1, 0));
                }

                TitleI18nIdentifier = MasterScene.Player.Name;
            }

            UpdatePlayerStats();

            #region ToMarket

            if(MasterScene.AccountData.ApplicationStarts == 5)
            {
                MessageResultDelegate result = null;

                string title = Language.Get("menu_rate_us");
                string message = Language.Get("notification_rate"); ;

                MessageButton button = MessageButton.YesNo;

                if(result == null)
                {
                    result = (r) =>
                    {
                        if (r == MessageResult.Yes)
                        {
                            MasterScene.AccountData.ApplicationStarts = 6;
                            string market = "";

                            #if __IOS__ 
                                market = "https://itunes.apple.com/de/app/soulcraft/id497028140?mt=8";
                            #elif ANDROID
                                market = "https://market.android.com/details?id=de.welvofen.soulcraftdefault";
                            #elif __WINDOWS__
                                market = "http://downloads.example/soulcraft/download";
                            #endif

							BralaVan.Application.Window.OpenWebsite(market);
                        }
                        else
                        {
                            MasterScene.AccountData.ApplicationStarts = 0;
                        }
                        MasterScene.AccountData.Save();
                    };
                }

                MessageBox.Show(title, message, button, result);
            }

            #endregion

            if(MasterScene.Unlocked(Scenes.MultiplayerScene))
            {
                multiplayerButton.State = ControlState.Enabled;
            }
            else
            {
                multiplayerButton.State = ControlState.Disabled;
            }

            if (MasterScene.Unlocked(Scenes.InventoryScene))
            {
                inventoryButton.State = ControlState.Enabled;
            }
            else
            {
                inventoryButton.State = ControlState.Disabled;
            }

            if(MasterScene.Unlocked(Scenes.GoldScene))
            {
                goldshopButton.State = ControlState.Enabled;
            }
            else
            {
                goldshopButton.State = ControlState.Disabled;
            }

            if(MasterScene.Unlocked(Scenes.ShopScene))
            {
                shopButton.State = ControlState.Enabled;
            }
            else
            {
                shopButton.State = ControlState.Disabled;
            }
        }

        protected override void Update()
        {
            if(MasterScene != null)
            {
                if (MasterScene.NewsDownloaded)
                {
                    MasterScene.NewsDownloaded = false;
                    NewsData data = new NewsData();
                    if (data.Load())
                    {
                        news.SetNewsData(data);
                    }

                    if(news.NewsData != null && MasterScene.AccountData != null)
                    {
                        News newest = news.NewsData.Newest;

                        if(newest != null && MasterScene.AccountData.LastNewsId < newest.Id)
                        {
                            MasterScene.AccountData.LastNewsId = newest.Id;
                            MasterScene.AccountData.Save();
                            news.Visible = true;
                        }
                    }
                }

                if (MasterScene.Player != null && MasterScene.Player.Model != null)
                {
                    MasterScene.Player.Model.Tick();
                }
            }

			if (exitButton != null) 
			{
				exitButton.Position = new Point(0, Screen.Area.Top);
			}

            base.Update();
        }

        protected override void Draw()
        {
            base.Draw();

            if(MasterScene.PlayerModel != null)
            {
                MasterScene.PlayerModel.Draw();

                if (MasterScene.Player != null && MasterScene.Player.Items != null && MasterScene.Player.Items[0] != null && MasterScene.Player.Items[0].Model != null)
                {
                    Matrix weaponMat = MasterScene.PlayerWeaponDrawMatrix;
                    MasterScene.Player.Items[0].Model.Draw(ref weaponMat);
                }
            }
        }

        public override void Close()
        {
            base.Close();

            if(cam != null)
            {
                cam.Dispose();
            }
        }

        public override void SetButtonNotifications(Scenes endSceneId, bool notify)
        {
            base.SetButtonNotifications(endSceneId, notify);

            if(endSceneId == Scenes.ShopScene)
            {
                shopButton.SetNotification(notify);
            }
            else if(endSceneId == Scenes.GoldScene)
            {
                goldshopButton.SetNotification(notify);
            }
            else if (endSceneId == Scenes.WorldScene || endSceneId == Scenes.LocationScene)
            {
                singleplayerButton.SetNotification(notify);
            }
            else if (endSceneId == Scenes.InventoryScene)
            {
                inventoryButton.SetNotification(notify);
            }
        }

        void PlayButton_Clicked(BaseUIElement sender, Command inputData)
        {
            MasterScene.Next(Scenes.WorldScene);
            inputData.IsHandled = true;
        }

        private void MultiplayerButton_Clicked(BaseUIElement sender, Command inputData)
        {
            MessageBox.Show("Info", "Coop Multiplayer coming soon!", MessageButton.OK);
            inputData.IsHandled = true;
        }

        private void InventoryButton_Clicked(BaseUIElement sender, Command inputData)
        {
            MasterScene.Next(Scenes.InventoryScene);
            inputData.IsHandled = true;
        }

        private void ShopButton_Clicked(BaseUIElement sender, Command inputData)
        {
            MasterScene.Next(Scenes.ShopScene);
            inputData.IsHandled = true;
        }

        private void GoldButton_Clicked(BaseUIElement sender, Command inputData)
        {
            MasterScene.Next(Scenes.GoldScene);
            inputData.IsHandled = true;
        }

        private void SettingsButton_Clicked(BaseUIElement sender, Command inputData)
        {
            MasterScene.Next(Scenes.SettingsScene);
            inputData.IsHandled = true;
        }

        void LoginButton_Clicked(BaseUIElement sender, Command inputData)
        {
            if(inputData != null)
               inputData.IsHandled = true;

            if(NetworkHelper.IsOnline())
            {
                MasterScene.Next(Scenes.LoginScene);
            }
            else
            {
                MessageBox.Show("No Connection", "Please turn on your internet connection, to login!", MessageButton.OK);
            }
        }

        void ChangeCharacterButton_Clicked(BaseUIElement sender, Command e)
        {
            e.IsHandled = true;

            if (MasterScene.LoginData == null || (MasterScene.LoginData != null && MasterScene.LoginData.AutoCreated))
            {
                MessageResultDelegate result = null;

                if (result == null)
                {
                    result = (r) =>
                    {
                        if (r == MessageResult.Yes)
                        {
                            LoginButton_Clicked(loginButton, null);
                        }
                    };
                }

                string title = Language.Get("notification_register");
                string message = Language.Get("notification_register_desc");

                MessageButton button = MessageButton.YesNo;

                MessageBox.Show(title, message, button, result);
            }
            else
            {
                MasterScene.Next(Scenes.CharacterSelectionScene);
            }
        }

		void FeedbackButton_Clicked(BaseUIElement sender, Command inputData) {
			string url = NetworkHelper.SoulcraftWebsiteAdress + "/feedback.html";

			Application.Window.OpenWebsite (url);

			inputData.IsHandled = true;
		}

        protected override void BackExecute()
        {
        }

        void ExitClicked(BaseUIElement sender, Command inputData)
		{
			inputData.IsHandled = true;

			MessageResultDelegate result = null;

			if (result == null) {
				result = (r) => {
					if (r == MessageResult.Yes) {
						Environment.Exit(0);
					}
				};
			}

			MessageBox.Show(Language.Get("menu_exitgame"), Language.Get("menu_reallyexit"), MessageButton.YesNo, result);
		}
    }
}
