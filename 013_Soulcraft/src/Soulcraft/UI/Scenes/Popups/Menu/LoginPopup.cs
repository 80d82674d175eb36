/*
 * Collects an email and password, hashes them, and signs in on a thread-pool worker. The worker
 * authenticates against the game server, downloads the account's save game, merges server-side
 * values into it, uploads it again and picks the active character. Open wires the cancel and login
 * buttons and refills the email from a validated login that is not flagged as auto-created.
 * OnLogin checks the fields and calls Login, which shows a SyncPopup and starts the network work
 * only from that popup's success delegate. Gamepad stick movement switches between the two text
 * boxes, which GetActiveElement exposes for button mapping.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Network;
using Soulcraft.Player;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;
using System;
using System.Linq;
using System.Threading;
using Delta.InputSystem.Buttons;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    [HideFromEditor]
    public class LoginPopup : BasePopupScene
    {
        /// <summary>
        /// Card panel that receives the hint tile each time the popup opens.
        /// </summary>
        Panel leftCardPanel;

        TextBox emailTextBox;
        TextBox passwordTextBox;

        /// <summary>
        /// Set from the moment the sync succeeds until the background login finishes; Update and
        /// OnLogin both return early while it is true.
        /// </summary>
        bool onLogin;

        /// <summary>
        /// Index of the text box focused by gamepad: 0 is the email box, 1 the password box; the
        /// layer methods keep it in that range.
        /// </summary>
        int selectedGamepadLayer;

        public LoginPopup() : this(false) { }

        /// <summary>
        /// Requests the close and login button flags and names the content layout the popup is
        /// built from.
        /// </summary>
        public LoginPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Close | ButtonFlags.Login)
        {
            contentName = "LoginPopup";
        }

        /// <summary>
        /// Looks up child controls by name; either text box may be absent, so the keyboard hook is
        /// attached only to the ones found.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            leftCardPanel = GetChild<Panel>("CardLeft", true);
            emailTextBox = GetChild<TextBox>("EmailTextbox", true);
            passwordTextBox = GetChild<TextBox>("PasswordTextbox", true);
            if (emailTextBox != null)
                emailTextBox.Released += OpenKeyboard;
            if (passwordTextBox != null)
                passwordTextBox.Released += OpenKeyboard;
        }

        /// <summary>
        /// Clears both fields whenever custom elements are initialized, so no text is carried over
        /// from earlier input.
        /// </summary>
        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();
            if (emailTextBox != null)
                emailTextBox.Text = "";
            if (passwordTextBox != null)
                passwordTextBox.Text = "";
        }

        public override void Open()
        {
            base.Open();
            // The hint tile is fetched from the root scene and set up here, with its details
            // button hidden, before it is added to the left card.
            HintTile tile = rootScene.GetUIInstance<HintTile>();
            tile.AssignReferences();
            tile.InitializeCustomElements();
            tile.ShowDetailsButton = false;
            tile.SarielsHintText = Localization.Get("tilecontent_sariel_login");
            leftCardPanel.Add(tile);
            // Existing handlers are removed before the new one is added, so repeated opens do not
            // stack cancel or login handlers.
            buttonBar[0].RemoveAllEventHandlers();
            rootScene.SetupButton(buttonBar[0], ActionButtonState.Back);
            buttonBar[0].ButtonLabel.Text = Localization.Get("button_cancel");
            buttonBar[0].Released += OnBack;

            buttonBar[3].RemoveAllEventHandlers();
            buttonBar[3].ActionState = ActionButtonState.Continue;
            buttonBar[3].ButtonLabel.Text = Localization.Get("button_login");
            buttonBar[3].Visible = true;
            buttonBar[3].Released += OnLogin;
            // Fields are cleared on each open, and the email is then refilled only for a validated
            // login that is not flagged as auto-created.
            emailTextBox.Text = "";
            passwordTextBox.Text = "";

            if (rootScene.Authenticator.IsValidated && !rootScene.Authenticator.LoginData.AutoCreated)
            {
                emailTextBox.Text = rootScene.Authenticator.LoginData.Username;
            }
        }

        public override void Update()
        {
            // While the background login runs, the popup's own update is skipped entirely.
            if (onLogin) return;
            base.Update();
        }

        void OpenKeyboard(BaseControl sender)
        {
            // The sender is passed on as a TextBox; a control of any other type arrives as null.
            if (sender != null)
                rootScene.ShowKeyboard(sender as TextBox);
        }

        public override void HandleGamepadMovement(Point stickValue)
        {
            // Both axes are checked separately against 0.75, so a diagonal such as (-0.8, 0.9)
            // calls SelectNextLayer and then SelectPrevLayer; starting from 0 that goes to 1 and
            // back to 0.
            if (stickValue.X <= -0.75f || stickValue.Y <= -0.75f)
                SelectNextLayer();
            if (stickValue.X >= 0.75f || stickValue.Y >= 0.75f)
                SelectPrevLayer();
        }

        public override void SelectNextCard()
        {
            base.SelectNextCard();
        }

        public override void SelectPrevCard()
        {
            base.SelectPrevCard();
        }

        void SelectNextLayer()
        {
            // Wraps around: from 1 the result is (1 + 1) % 2 = 0.
            selectedGamepadLayer = (selectedGamepadLayer + 1) % 2;
        }

        void SelectPrevLayer()
        {
            // Clamps at 0 instead of wrapping, so moving back from the email box stays on it.
            selectedGamepadLayer = Math.Max(0, selectedGamepadLayer - 1);
        }

        public override BaseControl GetActiveElement()
        {
            // Any value other than 0 or 1 gives null, but the layer methods never produce such a
            // value.
            switch (selectedGamepadLayer)
            {
                case 0: return emailTextBox;
                case 1: return passwordTextBox;
            }
            return null;
        }

        public override void RegisterGamepadHandlers()
        {
            base.RegisterGamepadHandlers();

            // Both the left-stick press and Start are mapped to whichever text box is active when
            // the handlers are registered.
            BaseControl activeElement = GetActiveElement();
            CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadLeftStickPressed, activeElement);
            CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadStart, activeElement);
            BaseElement.InputNotificationElements.Add(activeElement, UIGamepadHandler.ActionButtonMaterials[9]);
        }

        void OnLogin(BaseControl sender)
        {
            // Ignored while a login is in progress; an empty field shows a message box and stops
            // before anything is hashed.
            if (onLogin) return;
            if (emailTextBox.Text == "")
            {
                rootScene.ShowMessageBox("Info", "Enter your email!", MessageBoxPopup.MessageButton.OK);
                return;
            }
            if (passwordTextBox.Text == "")
            {
                rootScene.ShowMessageBox("Info", "Enter a password.", MessageBoxPopup.MessageButton.OK);
                return;
            }

            // The email is lowercased once and used both as the login name and as input to the
            // SHA-512 hash with the password and realm, so differently cased entries of the same
            // address give the same hash.
            var username = emailTextBox.Text.ToLower();
            Login(username, Encryption.Sha512Hash(username, passwordTextBox.Text, SCClient.Realm));
        }

        void Login(string username, string hashedPassword)
        {
            // Nothing happens when the entered name matches the name already signed in through the
            // Soulcraft login mode.
            if (username == emailTextBox.Text.ToLower() && username == rootScene.Authenticator.GetUserName(AuthenticationLoginMode.Soulcraft))
            {
                return;
            }

            // The login popup is replaced by a SyncPopup; the network work starts only from that
            // popup's success delegate, which reopens this popup first.
            SyncPopup popup = rootScene.GetUIInstance<SyncPopup>();
            rootScene.ClosePopupScene();
            rootScene.OpenPopupScene(popup);

            popup.SuccessSyncDelegate = () =>
            {
                rootScene.ClosePopupScene();
                rootScene.OpenPopupScene(this);

                // The flag and the wait notification are set before queuing, so updates and
                // further login presses stop while the worker blocks.
                onLogin = true;
                rootScene.ShowWaitNotification(true);
                System.Threading.ThreadPool.QueueUserWorkItem(s =>
                {
                    bool loginSuccessful = true;
                    // A fresh client is created for each attempt; authentication waits up to the
                    // default timeout, and the save game load and upload wait up to the longer
                    // one.
                    SCClient client = new SCClient(Helpers.NetworkHelper.SoulcraftServerAdress, Helpers.NetworkHelper.SoulcraftServerPort, username, hashedPassword, AuthenticationLoginMode.Soulcraft);
                    if (client.BlockUntilAuthenticated(Helpers.NetworkHelper.DefaultTimeout))
                    {
                        client.SendLoadSavegame();
                        if (client.BlockUntilSavegameAvailable(Helpers.NetworkHelper.DefaultLongTimeout))
                        {
                            // Credentials are copied into the authenticator and marked for saving
                            // only after the save game arrives; if either wait fails they stay
                            // unchanged.
                            rootScene.Authenticator.LoginData.Username = client.Username;
                            rootScene.Authenticator.LoginData.HashedPassword = client.Password;
                            rootScene.Authenticator.IsValidated = true;
                            rootScene.Authenticator.LoginData.AutoCreated = false;
                            rootScene.SaveAuthenticator = true;

                            rootScene.ServerAccountData = null;
                            rootScene.AccountData = client.GetSaveGame();

                            // A missing save, or one with no characters, is replaced by the
                            // default account; otherwise the server's sync time is kept.
                            if (rootScene.AccountData == null || rootScene.AccountData.CharacterList.Count == 0)
                            {
                                rootScene.AccountData = AccountData.DefaultAngelAccount;
                            }
                            else
                            {
                                rootScene.AccountData.SyncTimeStamp = client.LastSyncTimeStamp;
                            }

                            rootScene.AccountData.Username = client.Username;
                            rootScene.AccountData.Premium = client.PremiumAccount;

                            // The merged account is serialized and uploaded; an empty result skips
                            // the upload and everything that depends on its reply.
                            string result = rootScene.GetAccountXmlText();
                            if (!result.Equals(""))
                            {
                                client.SendStoreSavegame(result, Delta.Utilities.Tracker.Tracker.Instance.Config.UserId);
                                if (client.BlockUntilSavegameSent(Helpers.NetworkHelper.DefaultLongTimeout))
                                {
                                    // These server values are applied only after a confirmed
                                    // upload: the days-in-a-row count and the extra gold added to
                                    // the balance. On a new day the free daily claims are also
                                    // reset, ad-free games re-enabled and each character's refills
                                    // refreshed.
                                    rootScene.AccountData.SyncTimeStamp = client.LastSyncTimeStamp;

                                    rootScene.AccountData.DaysInRowPlayed = client.DaysInRowPlayed;
                                    rootScene.AccountData.Gold += (SecureLong)client.ExtraGold;

                                    if (client.IsNewDay)
                                    {
                                        rootScene.AccountData.IsFreeDailyBoosterClaimed = false;
                                        rootScene.AccountData.IsFreeDailyChestClaimed = false;
                                        rootScene.AccountData.IsFreeDailyGoldClaimed = false;
                                        rootScene.AccountData.AllowAdFreeGames = true;
                                        foreach (var player in rootScene.AccountData.CharacterList)
                                            player.RefreshRefillReset();
                                        Program.RootScene.UpdateLastResetTime();
                                    }
                                }
                                else if (client.StatusText.Equals("messagetext_server_accountdata_tonew"))
                                {
                                    // A failed upload whose status is this message key shows the
                                    // localized text for it; any other upload failure shows
                                    // nothing.
                                    Program.RootScene.ShowMessageBox(Localization.Get("messageheader_info"), Localization.Get("messagetext_server_accountdata_tonew"), MessageBoxPopup.MessageButton.OK);
                                }
                            }

                            // An out-of-range last-played index falls back to the first character;
                            // for example, with 2 characters and index 2 the player becomes
                            // CharacterList[0].
                            if (rootScene.AccountData.LastPlayedCharakterId >= rootScene.AccountData.CharacterList.Count)
                            {
                                rootScene.Player = rootScene.AccountData.CharacterList[0];
                            }
                            else
                            {
                                rootScene.Player = rootScene.AccountData.CharacterList[rootScene.AccountData.LastPlayedCharakterId];
                            }
                        }
                        else
                        {
                            // The save game did not arrive within the long timeout, so an error is
                            // shown and the login counts as failed.
                            rootScene.ShowMessageBox(Localization.Get("messageheader_error"), Localization.Get("tilecontent_sariel_login_tryagain"), MessageBoxPopup.MessageButton.OK);
                            loginSuccessful = false;
                        }
                    }
                    else
                    {
                        // Authentication failed: the localized status text and the retry hint are
                        // shown, and the password box is cleared.
                        rootScene.ShowMessageBox(Localization.Get("messageheader_error"), Localization.Get(client.StatusText) + "\\n" + Localization.Get("tilecontent_sariel_login_tryagain"), MessageBoxPopup.MessageButton.OK);
                        passwordTextBox.Text = "";
                        loginSuccessful = false;
                    }

                    // The client is disposed on every path once the worker no longer needs it.
                    if (client != null)
                    {
                        client.Dispose();
                        client = null;
                    }

                    // Premium accounts get the gold player skin added to their owned set, whether
                    // the login succeeded or not.
                    if (rootScene.AccountData.Premium)
                    {
                        rootScene.AccountData.OwnedSkinSet.Add(typeof(Entities.Units.Skins.PlayerSkins.GoldPlayerSkin));
                    }

                    // Account data is flagged for saving and the busy state is cleared on both
                    // outcomes, before any navigation.
                    rootScene.SaveAccountData = true;
                    rootScene.HideWaitNotification(true);
                    onLogin = false;

                    // On success the popup closes and the home page opens; if a reward can be
                    // claimed, the daily claim popup opens too, and closing it triggers a
                    // notification check.
                    if (loginSuccessful)
                    {
                        rootScene.ClosePopupScene();
                        rootScene.SwitchTab(typeof(MainPage), typeof(MainHomePage));
                        if (rootScene.IsAnyRewardClaimable())
                        {
                            DailyClaimPopup dailyClaimP = rootScene.GetUIInstance<DailyClaimPopup>();
                            if (dailyClaimP != null)
                            {
                                dailyClaimP.CloseDelegate = (BasePopupScene a) =>
                                {
                                    Program.RootScene.HookManager.CheckForNotifications();
                                };
                                rootScene.OpenPopupScene(dailyClaimP);
                            }
                        }
                    }
                    // Menu visibility is updated from the current player's tutorial state whatever
                    // the outcome.
                    rootScene.HookManager.UpdateMenuVisibility(rootScene.Player.TutorialState);
                });
            };
        }
    }
}
