/*
 * Shows a welcome screen whose Continue button closes the popup only after a device tracking call
 * has succeeded. The first press of Continue starts that call on a background thread, with a wait
 * notification shown around it. The thread and the UI share three flags: the thread records
 * success or failure, and Tick either closes the popup once the thread has succeeded or shows red
 * offline text after a failure, after which the user can press again.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    #region Using Statements


    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Tracker;
    using System.Threading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.Tracking.Custom;
    using Delta.UserInterface.Materials;

    #endregion Using Statements

    [UICache]
    public class WelcomePopup : BaseDetailPopup
    {
        #region Fields

        private Label hintLabel;
        private Label centerLabel;
        private Label lowerLabel;
        private Delta.UserInterface.Controls.Panel picture;
        /// <summary>
        /// Set while the tracking thread is active, so that presses during that time start no
        /// second thread.
        /// </summary>
        private bool trackingRunning;
        private bool trackingSuccessful;        //used to minimize the interactivity as soon as the tracking was successful
        /// <summary>
        /// Set by the tracking thread on failure and cleared by Tick once it has shown the offline
        /// text.
        /// </summary>
        private bool showFailureText;

        #endregion Fields

        #region Constructors

        public WelcomePopup()
            : this(false)
        {
        }

        public WelcomePopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Right)
        {
            // Uses the "GoldMemberPopup" content layout; AssignReferences looks up its child
            // controls by name.
            this.contentName = "GoldMemberPopup";
            // Double-click closing is turned off, so the Continue button is left as the way to
            // close, and it goes through OnBack.
            CloseOnDoubleClick = false;
        }

        #endregion Constructors

        #region Methods

        public override void Open()
        {
            base.Open();

            // The tracking flags are reset on every Open, so each showing needs its own successful
            // call.
            trackingRunning = false;
            trackingSuccessful = false;
            showFailureText = false;

            DefaultMaterial = new Material(Color.Black);
            DefaultMaterial.BlendColor = Color.Black;

            this.HeaderText = Localization.Get("welcome_popup_title");

            this.hintLabel.Visible = false;

            this.centerLabel.Text = "";
            // "\\n" here is a backslash followed by n in the string itself, not a newline
            // character.
            this.lowerLabel.Text = "\\n" + Localization.Get("welcome_popup_center_text");

            picture.DefaultMaterial.Name = "LoadingKeyvisual";

            if (this.buttonBar[3] != null)
            {
                this.buttonBar[3].RemoveAllEventHandlers();
                this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Continue);
                // Continue goes to the overridden OnBack, which starts tracking instead of closing
                // at once.
                this.buttonBar[3].Released += this.OnBack;
            }
        }

        /// <summary>
        /// Call AssignReferences on all child elements.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            picture = this.GetChild<Delta.UserInterface.Controls.Panel>("AngelIcon");
            hintLabel = this.GetChild<Label>("AdFreeLabel");
            centerLabel = this.GetChild<Label>("BenefitsLabel");
            lowerLabel = this.GetChild<Label>("RequirementsLabel");

        }

        protected override void Tick()
        {
            base.Tick();

            // The failure flag is used once: the lower label turns red with the offline text, and
            // the flag is cleared.
            if (showFailureText)
            {
                showFailureText = false;

                lowerLabel.FontColor = Color.Red;
                lowerLabel.Text = "\\n" + Localization.Get("welcome_popup_title_offline");
            }

            // Once the thread has finished and succeeded, OnBack is called with no sender;
            // trackingSuccessful is now true, so it closes through base.OnBack.
            if (!trackingRunning && trackingSuccessful)
            {
                this.OnBack(null);
            }
        }

        public override void OnBack(BaseControl sender)
        {
            // Before tracking succeeds, a press starts the tracking thread only if none is
            // running; once it has succeeded, the popup closes.
            if (!trackingSuccessful)
            {
                if (trackingRunning == false)
                {
                    trackingRunning = true;

                    // The background thread shows the wait notification, stores the tracking
                    // result, flags a failure for Tick, hides the notification and clears
                    // trackingRunning last. Because the flag is cleared last, Tick never sees
                    // success while the thread still counts as running.
                    Thread t = new Thread(delegate()
                        {
	                        this.rootScene.ShowWaitNotification(true);
                            trackingSuccessful = Soulcraft.Tracking.Custom.DeviceEvent.TrackOpenedRegisterScreen();

                            if(!trackingSuccessful)
                            {
                                showFailureText = true;
                            }
	                        this.rootScene.HideWaitNotification(true);
	                        
	                        trackingRunning = false;
                        }) { IsBackground = true };

                    t.Start();
                }
            }
            else
            {
                base.OnBack(sender);
	        }
        }

        #endregion Methods
    }
}
