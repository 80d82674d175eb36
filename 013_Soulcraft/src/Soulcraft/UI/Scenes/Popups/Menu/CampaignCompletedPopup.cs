/*
 * Shows a notice that the campaign is completed, with localized benefit and requirement texts and
 * a continue button. Open hides the whole top menu and clears the player's
 * ShowCampaignCompletedPopup flag. Close restores every top menu element.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.Skills.Shapes;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Delta.UserInterface.Base;

    [HideFromEditor]
    [UICache]
    public class CampaignCompletedPopup : BasePopupScene
    {
        private Label benefitsLabel;
        private Label requirementsLabel;

        public CampaignCompletedPopup()
            : this(false)
        {
        }

        public CampaignCompletedPopup(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "CampaignCompletedPopup";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            this.requirementsLabel = base.GetChild<Delta.UserInterface.Controls.Label>("RequirementsLabel", true);
            this.benefitsLabel = base.GetChild<Delta.UserInterface.Controls.Label>("BenefitsLabel", true);
        }

        public override void Open()
        {
            base.Open();

            // The top menu stays hidden while this popup is open.
            this.rootScene.SetTopMenuVisibility(TopMenuFlags.None);

            this.HeaderText = Localization.Get("popuphead_campaign_completed", new string[0]);
            this.benefitsLabel.Text = Localization.Get("popuptext_campaign_complete_benefits", new string[0]);
            this.requirementsLabel.Text = Localization.Get("popuptext_campaign_complete_requirements", new string[0]);
            // The continue action is placed at index 3 of the button bar.
            this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Continue, 0, true);

            // The flag is false from the moment the popup opens, however it is closed afterward.
            this.rootScene.Player.ShowCampaignCompletedPopup = false;
        }

        public override void Close()
        {
            base.Close();

            // Restores all top menu elements, regardless of which were visible before Open hid
            // them.
            this.rootScene.SetTopMenuVisibility(TopMenuFlags.All);
        }
    }
}
