namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups.Base;

    /// <summary>
    /// The <c> ClaimBetQuestRewardPopup </c> is the view for the popup that lets the player claim a bet quest reward.
    /// </summary>
    [UICache]
    public class ClaimBetQuestRewardPopup : BaseDetailPopup
    {
        /// <summary>
        /// Gets or sets the challenge page.
        /// </summary>
        public PlayQuestsPage ChallengePage { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClaimBetQuestRewardPopup"/> class.
        /// </summary>
        public ClaimBetQuestRewardPopup()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClaimBetQuestRewardPopup"/> class.
        /// </summary>
        /// <param name="constructFromContent">
        /// if set to <c>true</c> [construct from content].
        /// </param>
        public ClaimBetQuestRewardPopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Button1 | ButtonFlags.Button4)
        {
            this.contentName = "QuestDetails";
        }

        /// <summary>
        /// Opens the popup and sets up the buttons.
        /// </summary>
        public override void Open()
        {
            // The base opens first so the button bar exists before its buttons are set up.
            base.Open();

            this.SetupButtons();
        }

        /// <summary>
        /// Sets up the action buttons.
        /// </summary>
        private void SetupButtons()
        {
            // Popups are cached, so clearing handlers first keeps a reopened popup from adding a
            // second ClaimReward subscription and claiming twice per press.
            this.buttonBar[0].RemoveAllEventHandlers();
            this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Free);
            this.buttonBar[0].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get("button_cashout");
            this.buttonBar[0].Released += this.ClaimReward;

            // The fourth button only closes the popup.
            this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back);
        }

        /// <summary>
        /// Claims the bet quest reward.
        /// </summary>
        /// <param name="sender">
        /// The original sender.
        /// </param>
        private void ClaimReward(BaseControl sender)
        {
            // The claim result is stored on the page before the popup closes, so the page can read
            // it once it is shown again; ChallengePage must be set before the button is pressed or
            // this throws.
            this.ChallengePage.RewardClaimSuccess = this.rootScene.Player.BetQuest.ClaimCurrentReward(this.rootScene.Player);

            // Closing goes through the same path as the back button once the claim has been made.
            this.OnBack(sender);
        }
    }
}
