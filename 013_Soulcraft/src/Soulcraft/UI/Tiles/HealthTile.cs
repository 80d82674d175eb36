/*
 * Shows the player's injury level and how hearts recover, with different text for premium and
 * other accounts. Setting State refreshes the picture, the player name and the heart labels.
 * UpdateControl then rewrites the bottom label on every update for non-premium accounts. Online
 * status is sampled once in the constructor and stays fixed unless IsOnline is set from outside.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Helpers;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class HealthTile : BaseTile
    {
        #region Fields

        private HealthState state;

        private Panel healtStatePicturePanel;
        private Label heartLabel;
        private Label heartNumberLabel;
        private Label bottomLabel;

        #endregion

        #region Properties

        public HealthState State
        {
            get
            {
                return this.state;
            }

            set
            {
                // The setter refreshes at once, so the labels must already be assigned.
                this.state = value;
                this.Refresh();
            }
        }

        public bool IsOnline { get; set; }

        #endregion

        #region Construction

        public HealthTile()
            : this(false)
        {
        }

        public HealthTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "HealthRecoveryTile";

            // Checked only here. UpdateControl reads the stored value, so a connection change
            // after construction is not picked up unless IsOnline is set again.
            this.IsOnline = NetworkHelper.IsOnline();
        }

        #endregion

        #region Methods

        public override void AssignReferences()
        {
            base.AssignReferences();

            this.healtStatePicturePanel = GetChild<Panel>("HealthPicture", true);
            this.heartLabel = GetChild<Label>("HeartLabel", true);
            this.heartNumberLabel = GetChild<Label>("HeartNumber", true);
            this.bottomLabel = GetChild<Label>("BottomLabel", true);
        }

        public override void Refresh()
        {
            base.Refresh();

            this.Title = rootScene.Player.Name;

            // The four health states map to AngelHurt1 through AngelHurt4, from fully healed to
            // heavily wounded; any other state keeps the current picture.
            switch (this.State)
            {
                case HealthState.FullyHealed:
                    this.healtStatePicturePanel.DefaultMaterial.Name = "AngelHurt1";
                    break;
                case HealthState.SlightlyInjured:
                    this.healtStatePicturePanel.DefaultMaterial.Name = "AngelHurt2";
                    break;
                case HealthState.Wounded:
                    this.healtStatePicturePanel.DefaultMaterial.Name = "AngelHurt3";
                    break;
                case HealthState.HeavilyWounded:
                    this.healtStatePicturePanel.DefaultMaterial.Name = "AngelHurt4";
                    break;
            }

            // Premium accounts see the gold member recovery text with no heart count or countdown.
            // Others see their heart count and the bottom label that UpdateControl fills.
            bool premium = rootScene.AccountData.Premium;
            if (premium)
            {
                this.heartLabel.Text = Localization.Get("button_recovery_goldmember");
                this.bottomLabel.Visible = false;
                this.heartNumberLabel.Visible = false;
            }
            else
            {
                this.heartLabel.Text = Localization.Get("popuptext_recovering_health_free_in");
                this.heartNumberLabel.Text = player.Hearts.ToString();
                this.bottomLabel.Visible = true;
            }

            this.heartLabel.Visible = true;
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            // Premium accounts skip this step entirely, so their hidden bottom label is left
            // untouched. Online players get the next reset time on every update and offline
            // players get the daily login text.
            if (!rootScene.AccountData.Premium)
            {
                if (IsOnline == true)
                {
                    this.bottomLabel.Text = rootScene.GetNextResetTimeDisplayValue();
                }
                else
                {
                    this.bottomLabel.Text = Localization.Get("tilecontent_gold_daily_login");
                }
            }
        }
        #endregion
    }
}
