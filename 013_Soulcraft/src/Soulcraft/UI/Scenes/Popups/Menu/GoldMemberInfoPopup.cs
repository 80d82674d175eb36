/*
 * Presents the gold-membership offer with a "no thanks" button, a "more" button and a get-gold
 * button, and sends the player onward when it is dismissed. Open picks the header and requirement
 * texts by whether the account is premium, fills the benefits label and rewires each button that
 * exists. Tick counts SecondsToBlock down by frame time; while it is above zero the "no thanks"
 * button is disabled and shows a countdown in place of the label cached in buttonText. Callers set
 * StartPlayingWhenClosed and CloseWithoutPageSwitch before the button is pressed to choose where
 * "no thanks" leads, and Close resets only the second one.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Base;

    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Tracker;

    using Delta.Utilities.Datatypes.AntiHack;

    using Helpers;

    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Pages.SubPages;



    /// <summary>
    /// Shows an offer the Gold member.
    /// </summary>
    [UICache]
    internal class GoldMemberInfoPopup : BaseDetailPopup
    {
        #region Fields

        /// <summary>
        /// When true, "no thanks" starts a level instead of switching pages. It is checked before
        /// CloseWithoutPageSwitch, so it wins when both are set. Close does not reset it, so it
        /// stays set until a caller changes it.
        /// </summary>
        public bool StartPlayingWhenClosed;

        /// <summary>
        /// The localized "no thanks" label, captured in Open so that Tick can put it back once the
        /// countdown has run out.
        /// </summary>
        private string buttonText;
        private Label benefitsLabel;
        private Label requirementsLabel;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Remaining seconds during which "no thanks" stays disabled. Tick lowers it and clamps it
        /// at zero, and neither Open nor Close resets it, so callers set it before opening.
        /// </summary>
        public float SecondsToBlock { get; set; }

        /// <summary>
        /// Cancel the page switching when <see langword="true"/>.
        /// </summary>
        /// <remarks>
        /// Usually, a click on the "no thanks" button switches page. In rare cases, this behaviour is not desirable, this flag cancels it.
        /// </remarks>
        public bool CloseWithoutPageSwitch { get; set; }

        #endregion Properties

        #region Constructors
        public GoldMemberInfoPopup() : this(false)
        {
        }

        public GoldMemberInfoPopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Left | ButtonFlags.Right)
        {
            // Names the layout content to load; AssignReferences expects it to contain
            // BenefitsLabel and RequirementsLabel.
            contentName = "GoldMemberPopup";
            StartPlayingWhenClosed = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs after content loading; Open and RotateAdvantages write to these labels, so they
        /// must be found before the popup opens.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            benefitsLabel = GetChild<Label>("BenefitsLabel");
            requirementsLabel = GetChild<Label>("RequirementsLabel");
        }

        /// <inheritdoc />
        public override void Open()
        {
            // Track Event
            Tracker.Instance.TrackEvent(21, Player.Level, 0, 2, 0, "");

            base.Open();

            // Premium accounts see the "active" header and text, and everyone else sees the offer
            // texts.
            if (Program.RootScene.AccountData.Premium)
            {
                HeaderText = Localization.Get("popuphead_gold_member_active");
                requirementsLabel.Text = Localization.Get("popuptext_goldmember_active");
            }
            else
            {
                HeaderText = Localization.Get("popuphead_gold_member");
                requirementsLabel.Text = Localization.Get("popuptext_goldmember_benefit");
            }
            RotateAdvantages();
            // Each button is cleared of all handlers before one is attached, so reopening this
            // cached popup does not stack duplicate handlers.
            if (buttonBar[0] != null)
            {
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Close, 0, false);
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_no_thanks");
                buttonBar[0].Released += OnNoThanks;
                // Read back after localization so Tick restores exactly the text shown on the
                // button.
                buttonText = buttonBar[0].ButtonLabel.Text;
            }
            if (buttonBar[1] != null)
            {
                buttonBar[1].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Retry, 0, false);
                buttonBar[1].ButtonLabel.Text = Localization.Get("button_more");
                buttonBar[1].Released += OnMore;
            }
            // The get-gold button gets no SetupButton call here; only its handler and label are
            // set.
            if (buttonBar[3] != null)
            {
                buttonBar[3].RemoveAllEventHandlers();
                buttonBar[3].Released += OnGetGold;
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_get_gold");
            }
        }

        protected override void Tick()
        {
            base.Tick();

            // Frame time is subtracted and the value is clamped so that an overshoot below zero
            // reads as exactly zero.
            if (SecondsToBlock > 0f)
            {
                SecondsToBlock -= BralaVan.Time.Delta;
                if (SecondsToBlock < 0f)
                {
                    SecondsToBlock = 0f;
                }
            }

            if (buttonBar[0] != null)
            {
                buttonBar[0].Enable = SecondsToBlock <= 0f;
                // The countdown shows whole seconds rounded up: with 2.3 seconds left, (int)2.3 +
                // 1 shows "3"; at zero the button is enabled and the cached label returns.
                buttonBar[0].ButtonLabel.Text = buttonBar[0].Enable ? buttonText : ((int)SecondsToBlock + 1).ToString();
            }
        }

        /// <inheritdoc />
        public override void Close()
        {
            base.Close();

            // Detaches the handlers that Open attached; Open also clears every handler before
            // attaching new ones.
            if (buttonBar[0] != null)
            {
                buttonBar[0].Released -= OnNoThanks;
            }
            if (buttonBar[3] != null)
            {
                buttonBar[3].Released -= OnGetGold;
            }

            // Resetting the flag here means the next opening switches pages again unless a caller
            // sets it anew.
            CloseWithoutPageSwitch = false;
        }

        private void RotateAdvantages()
        {
            // The "more" button calls this again to refresh the benefits text while the popup
            // stays open.
            benefitsLabel.Text = InterstitialHelper.GetGoldmemberAdvantages();
        }

        private void OnMore(BaseControl sender)
        {
            RotateAdvantages();
        }

        /// <summary>
        /// Called when the "no thanks" button is clicked.
        /// </summary>
        /// <param name="sender"><see cref="BaseControl"/> the sender of the message.</param>
        private void OnNoThanks(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            // Starting a level takes priority; otherwise CloseWithoutPageSwitch skips the switch
            // to the shop page.
            if (StartPlayingWhenClosed)
            {
                rootScene.StartLevel();
                return;
            }
            if (CloseWithoutPageSwitch)
            {
                rootScene.ClosePopupScene();
                return;
            }
            rootScene.SwitchTab(typeof(SarielsShopPage));
        }

        /// <summary>
        /// Called when the get gold button is clicked.
        /// </summary>
        /// <param name="sender"><see cref="BaseControl"/> the sender of the message.</param>
        private void OnGetGold(BaseControl sender)
        {
            // Closes a popup only if one is still open, then forces another interstitial and opens
            // the gold packs subpage of GoldPage.
            if (rootScene.IsAnyPopupOpen())
            {
                rootScene.ClosePopupScene();
            }
            rootScene.ForceShowAnotherInterstitial();
            rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
        }
        #endregion Methods
    }
}
