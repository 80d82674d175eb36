/*
 * Lets the player choose between the local savegame and the server savegame, with the two shown
 * side by side. The constructor loads the layout and wires labels and buttons. Open resets both
 * character indices and fills the labels from MasterScene.AccountData and ServerAccountData. The
 * arrow buttons step each side through its character list with wrap-around. Picking local stamps
 * and saves the local data and, if the login is validated, uploads it on a background thread.
 * During the upload onSync shows a saving effect and input is blocked. Picking server replaces the
 * local data with the server copy and saves it. Both picks then go on to the main scene.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Delta.InputSystem;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Cameras;
using Delta.Rendering.Enums;
using Delta.Rendering.Models;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Widgets;

namespace Soulcraft.Scenes
{
    public class SyncScene : SoulcraftScene
    {
        //UI
        private Button pickLocalButton;
        private Button pickServerButton;

        private Label localSyncTimeLabel;
        private Label serverSyncTimeLabel;

        private Label localPlayerNameLabel;
        private Label localPlayerLevelLabel;
        private Label localPlayerGoldLabel;
        private Label localPlayerSoulLabel;
        private Label localPlayerItemLabel;

        private Label serverPlayerNameLabel;
        private Label serverPlayerLevelLabel;
        private Label serverPlayerGoldLabel;
        private Label serverPlayerSoulLabel;
        private Label serverPlayerItemLabel;

        //Effects
        private Material2DColored ioEffect;
        /// <summary>
        /// Fixed screen rectangle for the saving effect, computed once in the constructor.
        /// </summary>
        private Rectangle ioEffectDrawArea;

        //Data
        private bool onSync;
        /// <summary>
        /// These indices can go one step out of range after an arrow click; UpdateLocalPlayer and
        /// UpdateServerPlayer wrap them before use.
        /// </summary>
        private int localCharacterIndex;
        private int serverCharacterIndex;

        //logic
        public SyncScene()
            : base(Scenes.SyncScene)
        {
            // The layout must be loaded before any GetChild lookup below can find its elements.
            Load("SyncScene");

            //labels
            localSyncTimeLabel = GetChild("localDateLabel") as Label;
            serverSyncTimeLabel = GetChild("serverDateLabel") as Label;
            localPlayerNameLabel = GetChild("localPlayerNameLabel") as Label;
            localPlayerLevelLabel = GetChild("localPlayerLevelLabel") as Label;
            localPlayerGoldLabel = GetChild("localPlayerGoldLabel") as Label;
            localPlayerSoulLabel = GetChild("localPlayerSoulLabel") as Label;
            localPlayerItemLabel = GetChild("localPlayerItemLabel") as Label;
            serverPlayerNameLabel = GetChild("serverPlayerNameLabel") as Label;
            serverPlayerLevelLabel = GetChild("serverPlayerLevelLabel") as Label;
            serverPlayerGoldLabel = GetChild("serverPlayerGoldLabel") as Label;
            serverPlayerSoulLabel = GetChild("serverPlayerSoulLabel") as Label;
            serverPlayerItemLabel = GetChild("serverPlayerItemLabel") as Label;

            //buttons
            pickLocalButton = GetChild("takeLocalButton") as Button;
            pickLocalButton.Clicked += PickLocal_Clicked;
            pickServerButton = GetChild("takeServerButton") as Button;
            pickServerButton.Clicked += PickServer_Clicked;
            Button localLeftButton = GetChild("localLeftButton") as Button;
            localLeftButton.Clicked += LocalLeft_Clicked;
            Button localRightButton = GetChild("localRightButton") as Button;
            localRightButton.Clicked += LocalRight_Clicked;
            Button serverLeftButton = GetChild("serverLeftButton") as Button;
            serverLeftButton.Clicked += ServerLeft_Clicked;
            Button serverRightButton = GetChild("serverRightButton") as Button;
            serverRightButton.Clicked += ServerRight_Clicked;

            //effects
            ioEffect = new Material2DColored("Saving");
            // The icon is 80/1024 (0.078) square. Its corner is placed 1.5 sizes (0.117) in from
            // the bottom-right, which leaves a gap of about 0.039 to both screen edges.
            Size size = new Size(80f / 1024, 80f / 1024);
            ioEffectDrawArea = new Rectangle(BralaVan.Screen.Area.BottomRight - (Point)(size * 1.5f), size);
        }

        public override void Preload()
        {
            base.Preload();

            if (ioEffect != null)
                Preloader.PreloadMaterial(ioEffect.Name);
        }

        public override void Open()
        {
            base.Open();

            // Each time the scene opens, both sides start again at the first character.
            localCharacterIndex = 0;
            serverCharacterIndex = 0;

            if (MasterScene.AccountData != null)
            {
                DateTime localSyncTimestamp = MasterScene.AccountData.SyncTimeStamp;
                // The sync time is shown as short time followed by short date, so the player can
                // compare how fresh the two copies are.
                localSyncTimeLabel.Text = localSyncTimestamp.ToShortTimeString() + " " + localSyncTimestamp.ToShortDateString();
            }
            if (MasterScene.ServerAccountData != null)
            {
                DateTime serverSyncTimestamp = MasterScene.ServerAccountData.SyncTimeStamp;
                serverSyncTimeLabel.Text = serverSyncTimestamp.ToShortTimeString() + " " + serverSyncTimestamp.ToShortDateString();
            }

            UpdateLocalPlayer();
            UpdateServerPlayer();
        }

        private void UpdateLocalPlayer()
        {
            if (MasterScene.AccountData != null)
            {
                // Wraps the index from an arrow click. With 3 characters, -1 becomes 2 and 3
                // becomes 0.
                if (localCharacterIndex < 0)
                    localCharacterIndex = MasterScene.AccountData.CharacterList.Count - 1;
                if (localCharacterIndex >= MasterScene.AccountData.CharacterList.Count)
                    localCharacterIndex = 0;

                BasePlayer player = MasterScene.AccountData.CharacterList[localCharacterIndex];
                localPlayerNameLabel.Text = player.Name;
                localPlayerLevelLabel.Text = player.Level.ToString();
                // Gold is read from the account rather than the character, so it stays the same
                // while stepping through characters.
                localPlayerGoldLabel.Text = MasterScene.AccountData.Gold.ToString();
                localPlayerSoulLabel.Text = player.Souls.ToString();
                // The invariant culture makes the average item level always show one decimal with
                // a period, for example 12.5, whatever the device locale is.
                localPlayerItemLabel.Text = player.GetAverageItemLevel().ToString("0.0", CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        private void UpdateServerPlayer()
        {
            if (MasterScene.ServerAccountData != null)
            {
                // Same wrap-around as the local side, applied to the server character list.
                if (serverCharacterIndex < 0)
                    serverCharacterIndex = MasterScene.ServerAccountData.CharacterList.Count - 1;
                if (serverCharacterIndex >= MasterScene.ServerAccountData.CharacterList.Count)
                    serverCharacterIndex = 0;

                BasePlayer player = MasterScene.ServerAccountData.CharacterList[serverCharacterIndex];
                serverPlayerNameLabel.Text = player.Name;
                serverPlayerLevelLabel.Text = player.Level.ToString();
                serverPlayerGoldLabel.Text = MasterScene.ServerAccountData.Gold.ToString();
                serverPlayerSoulLabel.Text = player.Souls.ToString();
                serverPlayerItemLabel.Text = player.GetAverageItemLevel().ToString("0.0", CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        protected override void Update()
        {
            // && binds tighter than ||, so the effect is shown when the local data is saving or
            // when onSync is set. onSync works even if MasterScene is null.
            if (MasterScene != null && MasterScene.AccountData != null && MasterScene.AccountData.IOState == IOState.Saving || onSync)
            {
                if (ioEffect != null)
                {
                    // While the effect shows, the early return skips base.Update, so the scene's
                    // own update does not run that frame. If ioEffect is null, base.Update runs as
                    // usual.
                    ioEffect.Draw(ioEffectDrawArea, 0.0f);
                    return;
                }
            }
            base.Update();
        }

        protected override void UpdateLanguage()
        {
            base.UpdateLanguage();

            // The title shows the logged-in username instead of a translated text.
            if (MasterScene != null && MasterScene.LoginData != null)
                TitleI18nIdentifier = MasterScene.LoginData.Username;
        }

        public override void Close()
        {
            base.Close();

            //set main player to the active one
            if (MasterScene != null && MasterScene.AccountData != null && MasterScene.Player != null)
            {
                // The last-played id is clamped to the list. With 3 characters, an id of 4 becomes
                // 2.
                int charIndex = MasterScene.AccountData.LastPlayedCharakterId;
                if (charIndex >= MasterScene.AccountData.CharacterList.Count)
                    charIndex = MasterScene.AccountData.CharacterList.Count - 1;
                MasterScene.Player = MasterScene.AccountData.CharacterList[charIndex];
                // Resources are loaded before the model is built from the player's mesh name.
                MasterScene.Player.LoadResources();
                MasterScene.PlayerModel = new Model(MasterScene.Player.MeshName);
            }
        }

        private void LocalLeft_Clicked(BaseUIElement sender, Command inputData)
        {
            // No bounds check is needed here, because UpdateLocalPlayer wraps the index.
            localCharacterIndex -= 1;
            UpdateLocalPlayer();
            inputData.IsHandled = true;
        }

        private void LocalRight_Clicked(BaseUIElement sender, Command inputData)
        {
            localCharacterIndex += 1;
            UpdateLocalPlayer();
            inputData.IsHandled = true;
        }

        private void ServerLeft_Clicked(BaseUIElement sender, Command inputData)
        {
            serverCharacterIndex -= 1;
            UpdateServerPlayer();
            inputData.IsHandled = true;
        }

        private void ServerRight_Clicked(BaseUIElement sender, Command inputData)
        {
            serverCharacterIndex += 1;
            UpdateServerPlayer();
            inputData.IsHandled = true;
        }

        private void PickLocal_Clicked(BaseUIElement sender, Command inputData)
        {
            // The click is marked handled first, so it is consumed even on the early return below.
            inputData.IsHandled = true;

            if (MasterScene.AccountData == null)
                return;

            //update timestamp
            MasterScene.AccountData.UpdateSyncTimeToNow();

            //save altered indices
            MasterScene.AccountData.Save();

            //store on server
            LoginData loginData = MasterScene.LoginData;
            // The upload happens only for a validated login; otherwise the choice is only saved
            // locally.
            if (loginData != null && loginData.UserdataValidated)
            {
                // The flags are set before the thread starts, so the next Update already draws the
                // effect and input is blocked.
                onSync = true;
                BlockInput = true;
                // Stopping first restarts the looping animation from its beginning.
                ioEffect.StopAnimation();
                ioEffect.StartAnimation(true);

                // The network calls block, so they run on a separate thread. The scene change
                // below happens right away and does not wait for the upload.
                Thread syncThread = new Thread(
                    () =>
                    {
                        // A new client is built from the stored username and hashed password for
                        // this one upload.
                        Network.SCClient client = new Network.SCClient(NetworkHelper.SoulcraftServerAdress, NetworkHelper.SoulcraftServerPort, loginData.Username, loginData.HashedPassword, false);

                        //login
                        if (client.BlockUntilAuthenticated(NetworkHelper.DefaultTimeout) == false)
                        {
                            // If login fails, the client is disposed, an error is shown and both
                            // flags are cleared before leaving the thread.
                            client.Dispose();
                            MessageBox.Show("ERROR", "Could not login to Server", MessageButton.OK);
                            BlockInput = false;
                            onSync = false;
                            return;
                        }

                        //store
                        client.SendStoreSavegame(MasterScene.GetAccountXmlText());
                        // Waits up to the long timeout for the savegame to be sent; the result
                        // decides which message is shown.
                        bool success = client.BlockUntilSavegameSent(NetworkHelper.DefaultLongTimeout);

                        //confirm
                        if (success)
                            MessageBox.Show("SUCCESS", "Savegame stored on Server", MessageButton.OK);
                        else
                            MessageBox.Show("ERROR", "Could not store savegame on Server", MessageButton.OK);

                        // On both outcomes the client is disposed and the flags are cleared, which
                        // ends the saving effect and unblocks input.
                        client.Dispose();
                        onSync = false;
                        BlockInput = false;
                    });
                // The thread is started without being joined.
                syncThread.Start();
            }

            //return
            if (MasterScene.PreviousScene == Scenes.MainScene)
                MasterScene.Previous();
            else
                MasterScene.Next(Scenes.MainScene);
        }

        private void PickServer_Clicked(BaseUIElement sender, Command inputData)
        {
            if (MasterScene.ServerAccountData == null)
            {
                inputData.IsHandled = true;
                return;
            }

            // The local account now refers to the server account object, and saving it writes the
            // server data locally.
            MasterScene.AccountData = MasterScene.ServerAccountData;
            MasterScene.AccountData.Save();

            //return
            if (MasterScene.PreviousScene == Scenes.MainScene)
                MasterScene.Previous();
            else
                MasterScene.Next(Scenes.MainScene);

            // Marked handled only after navigation, on the path where server data exists.
            inputData.IsHandled = true;
        }

        protected override void BackExecute()
        {
            // Back leaves without picking either savegame.
            MasterScene.Previous();
        }
    }
}
