/*
 * Shows one backup shape as a tile. Refresh derives the title, face picture and tint from
 * BackupShapeId and picks the info and status texts by Layout. Whenever ShowTimer is on,
 * UpdateControl keeps replacing the status text with the next reset time. AssignReferences must
 * have run before Refresh or UpdateControl, since both use the child controls it looks up. Opening
 * the details hands the shape id to a BackupShapePopup, together with the calling ShapesPage when
 * there is one.
 */
namespace Soulcraft.UI.Tiles
{
    using System;

    using Soulcraft.Skills.Shapes;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Popups.Menu;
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
    public class BackupShapeTile : BaseTile
    {
        /// <summary>
        /// Chooses the texts in Refresh; Info is the enum's default value, so a tile whose Layout
        /// was never set shows the info texts.
        /// </summary>
        public enum LayoutStyle
        {
            Info,
            Previous,
            Equipped
        }

        public SkinId BackupShapeId { get; set; }
        public LayoutStyle Layout { get; set; }

        private bool showTimer;
        /// <summary>
        /// The setter can run before AssignReferences, so it checks the icon panel for null; the
        /// flag is still stored and later read by UpdateControl.
        /// </summary>
        public bool ShowTimer
        {
            get { return showTimer; }
            set
            {
                showTimer = value;
                if (refreshIconPanel != null) { refreshIconPanel.Visible = showTimer; }
            }
        }

        private Panel picturePanel;
        private Panel textPanel;
        private Label infoLabel;
        private Panel refreshPanel;
        private Panel refreshIconPanel;
        private Label refreshLabel;
        private Panel pricePanel;

        public BackupShapeTile()
            : this(false) { }

        public BackupShapeTile(bool constructFromContent) 
            : base(constructFromContent) 
        {
            // The child names looked up in AssignReferences, such as "Picture" and "GoldPrice",
            // come from this content.
            contentName = "SarielInfoTile";
            showDetailsButton = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            this.picturePanel = this.GetChild<Panel>("Picture");
            this.textPanel = this.GetChild<Panel>("TextPanel");
            this.infoLabel = this.GetChild<Label>("InfoLabel");
            this.refreshPanel = this.GetChild<Panel>("GoldPanel");
            this.refreshIconPanel = this.GetChild<Panel>("GoldIcon");
            this.refreshLabel = this.GetChild<Label>("GoldPrice");
            this.pricePanel = this.GetChild<Panel>("PricePanel");
        }

        public override void Refresh()
        {
            base.Refresh();
            // The id's name builds the keys: an id named Foo gives "shape_name_foo" here and the
            // material name "HeroFooFace" below.
            this.Title = Localization.Get("shape_name_" + this.BackupShapeId.ToString().ToLower());
            this.pricePanel.Visible = true;
            this.picturePanel.DefaultMaterial.Name = "Hero" + this.BackupShapeId.ToString() + "Face";
            // Light green is the default tint; only the Equipped case replaces it.
            this.DefaultMaterial.BlendColor = BaseTile.TileColor_LightGreen;

            switch (Layout)
            {
                case LayoutStyle.Info:
                    this.infoLabel.Text = Localization.Get("tilecontent_backupshape_info");
                    this.refreshLabel.Text = Localization.Get("tilestate_backupshape_equipped");
                    break;
                case LayoutStyle.Equipped:
                    this.infoLabel.Text = Localization.Get("tilecontent_backupshape_equipped");
                    this.refreshLabel.Text = Localization.Get("tilestate_backupshape_equipped");
                    this.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkBlue;
                    break;
                case LayoutStyle.Previous:
                    this.infoLabel.Text = Localization.Get("tilecontent_backupshape_previous");
                    this.refreshLabel.Text = Localization.Get("tilestate_backupshape_previous");
                    break;
            }
        }

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            base.OnOpenDetailsPopup(sender);

            BackupShapePopup backupShapePopup = this.rootScene.GetUIInstance<BackupShapePopup>();

            // Only a ShapesPage sender is passed on; for any other sender the popup's OwnerPage is
            // left as it was.
            var page = sender as ShapesPage;
            if (page != null) { backupShapePopup.OwnerPage = page; }

            backupShapePopup.BackupShapeId = this.BackupShapeId;
            this.rootScene.OpenPopupScene(backupShapePopup);
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            // Runs on every update, so while the timer is shown it overwrites the status text that
            // Refresh chose.
            if (Visible && ShowTimer)
            {
                this.refreshLabel.Text = this.rootScene.GetNextResetTimeDisplayValue();
            }
        }
    }
}
