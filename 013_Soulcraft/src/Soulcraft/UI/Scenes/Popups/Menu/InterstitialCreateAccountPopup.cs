/*
 * Asks the player to register an account, offering a "no thanks" button and a register button.
 * Open records a tracking event, sets the header, text and angel icon, and replaces the handlers
 * on both buttons. Each UpdateControl nudges the register button's scale by a sine of elapsed
 * milliseconds so it wobbles. "No thanks" goes to the campaign play page when IsFromGameStart is
 * set by the caller, and to the shop offer page otherwise. Register closes the popups and opens
 * the account page.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Base;

    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Tracker;

    using Delta.Utilities.Datatypes.AntiHack;

    using Helpers;

    using UI.Scenes.Pages.MainPages;
    using UI.Scenes.Pages.SubPages;

    using Soulcraft.UI.Buttons;

    /// <summary>
    /// Asks the player to register an account.
    /// </summary>
    [UICache]
    public class InterstitialCreateAccountPopup : BaseDetailPopup
    {
        #region Constants

        /// <summary>
        /// The speed multiplies elapsed milliseconds inside the sine; the range caps each update's
        /// scale change at 0.0005 in either direction.
        /// </summary>
        private const float RefreshWobbleSpeed = 0.5f;
        private const float RefreshWobbleRange = 0.0005f;

        #endregion Constants

        #region Fields

        private Label benfitsLabel;

        private Panel angelIcon;
        private Panel googleLogoPanel;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Chosen by the caller before opening; it decides where "no thanks" leads.
        /// </summary>
        public bool IsFromGameStart { get; set; }

        #endregion Properties

        #region Constructors
        public InterstitialCreateAccountPopup():this(false)
        {
        }

        public InterstitialCreateAccountPopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Left | ButtonFlags.Right)
        {
            contentName = "RegisterPopup";
            IsFromGameStart = false;
        }

        #endregion

        #region Methods

        public override void AssignReferences()
        {
            base.AssignReferences();

            benfitsLabel = GetChild<Label>("BenefitsLabel");
            angelIcon = GetChild<Panel>("AngelIcon");

            // The logo panel is optional in the content and is only shown when present.
            googleLogoPanel = GetChild<Panel>("GoogleLogo");
            if (googleLogoPanel != null)
            {
                googleLogoPanel.Visible = true;
            }
        }

        /// <inheritdoc />
        public override void Open()
        {
            // Track Event
            Tracker.Instance.TrackEvent(21, Player.Level, 0, 1, 0, "");

            base.Open();

            HeaderText = Localization.Get("popuphead_register_account");
            benfitsLabel.Text = Localization.Get("popuptext_register");

            angelIcon.DefaultMaterial.Name = "AccountRegisterAngel";

            // The handlers are cleared after SetupButton and before attaching, so reopening does
            // not stack them.
            if (buttonBar[0] != null)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Close, 0, true);
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_no_thanks");
                buttonBar[0].RemoveAllEventHandlers();
                buttonBar[0].Released += OnNoThanks;
            }
            if (buttonBar[3] != null)
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Register, 0, false);
                buttonBar[3].RemoveAllEventHandlers();
                buttonBar[3].Released += OnRegister;
            }
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            if (buttonBar[3] != null)
            {

                // The offset is added to the current scale on every update, not assigned, so the
                // scale drifts up and down around its previous value.
                buttonBar[3].Scale += RefreshWobbleRange * MathHelper.Sin(BralaVan.Time.Milliseconds * RefreshWobbleSpeed);
            }
        }

        private void OnRegister(BaseControl sender)
        {
            // Closes this popup first; if another popup is still open underneath it, that one is
            // closed too before the account page opens.
            rootScene.ClosePopupScene();

            if(rootScene.IsAnyPopupOpen())
            {
                rootScene.ClosePopupScene();
            }

            rootScene.SwitchTab(typeof(MainPage), typeof(MainAccountPage));
        }

        /// <summary>
        /// Called when the "no thanks" button is clicked.
        /// </summary>
        /// <param name="sender"><see cref="BaseControl"/> the sender of the message.</param>
        private void OnNoThanks(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            // Players who came from game start go on to the campaign play page; everyone else is
            // sent to the shop offer page.
            if (IsFromGameStart)
            {
                rootScene.SwitchTab(typeof(PlayPage), typeof(PlayCampaignPage));
            }
            else
            {
                rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
            }
        }
        #endregion Methods
    }
}
