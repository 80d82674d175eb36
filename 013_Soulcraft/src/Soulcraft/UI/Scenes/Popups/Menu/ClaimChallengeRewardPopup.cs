namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups.Base;

    /// <summary>
    /// The <c> ClaimChallengeRewardPopup </c> is the view for the popup that lets the player claim a challenge reward.
    /// </summary>
    [UICache]
    public class ClaimChallengeRewardPopup : BaseDetailPopup
    {
        /// <summary>
        /// Gets or sets the challenge page.
        /// </summary>
        public PlayQuestsPage ChallengePage { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClaimChallengeRewardPopup"/> class.
        /// </summary>
        public ClaimChallengeRewardPopup()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClaimChallengeRewardPopup"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// if set to <c>true</c> [construct from content].
        /// </param>
        public ClaimChallengeRewardPopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Button1 | ButtonFlags.Button4)
        {
            this.contentName = "QuestDetails";
            // No page is attached until the caller sets one.
            this.ChallengePage = null;
        }

        /// <summary>
        /// Opens the popup and sets up the buttons.
        /// </summary>
        public override void Open()
        {
            base.Open();

            this.SetupButtons();
        }

        /// <summary>
        /// Sets up the action buttons.
        /// </summary>
        private void SetupButtons()
        {
            // Handlers are cleared because the cached instance is set up again on every open.
            this.buttonBar[0].RemoveAllEventHandlers();
            this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Free);
            this.buttonBar[0].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get("button_cashout");
            // The claim handler does nothing, so this button only looks active.
            this.buttonBar[0].Released += this.ClaimReward;

            this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back);
        }

        /// <summary>
        /// Handles the claim button.
        /// </summary>
        /// <param name="sender">
        /// The original sender.
        /// </param>
        private void ClaimReward(BaseControl sender)
        {
        }
    }
}
