/*
 * Shows a challenge hint tile. Refresh sets a fixed title, tint and small portrait, then chooses
 * one of four hint texts from State. AssignReferences must run first, because Refresh writes to
 * the label and panel it looks up.
 */
namespace Soulcraft.UI.Tiles
{
    using Soulcraft.Campaign.Bet;
    using Soulcraft.Helpers;
    using Soulcraft.UI.Scenes.Tiles;

    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.UserInterface.Materials;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;

    [UICache]
    [HideFromEditor]
    public class BetQuestHintTile : BaseTile
    {
        /// <summary>
        /// Read only by Refresh, so a change shows after the next Refresh.
        /// </summary>
        public BetQuestState State { get; set; }

        private Label hintLabel;
        private Panel sarielPanel;
        private Panel equippedPanel;
        private Panel equippedIconPanel;
        private Label equippedLabel;

        public BetQuestHintTile()
            :this(false) { }

        public BetQuestHintTile(bool constructFromContent) 
            : base(constructFromContent) 
        {
            // The child names "Hint" and "Sariel" used below come from this content.
            contentName = "HintTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            this.hintLabel = this.GetChild<Label>("Hint");
            this.sarielPanel = this.GetChild<Panel>("Sariel");

            this.equippedPanel = this.GetChild<Panel>("EquippedPanel");
            this.equippedIconPanel = this.GetChild<Panel>("EquippedIcon");
            this.equippedLabel = this.GetChild<Label>("EquippedLabel");
        }

        public override void Refresh()
        {
            base.Refresh();
            this.DefaultMaterial.BlendColor = TileColor_TargasColor;
            this.sarielPanel.DefaultMaterial.Name = "TargasSmall";

            this.Title = Localization.Get("tilehead_challenge");

            // Initial and Available share one text; a State outside the listed cases leaves the
            // previous hint in place.
            switch (State)
            {
                case BetQuestState.Initial:
                case BetQuestState.Available:
                    this.hintLabel.Text = Localization.Get("tilecontent_challenge_initial");
                    break;
                case BetQuestState.Won:
                    this.hintLabel.Text = Localization.Get("tilecontent_challenge_won");
                    break;
                case BetQuestState.Defeat:
                    this.hintLabel.Text = Localization.Get("tilecontent_challenge_defeat");
                    break;
                case BetQuestState.Final:
                    this.hintLabel.Text = Localization.Get("tilecontent_challenge_final");
                    break;
            }
        }
    }
}
