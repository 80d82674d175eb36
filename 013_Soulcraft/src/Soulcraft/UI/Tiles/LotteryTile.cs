using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Menu;
using BralaVan;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Tiles
{
    /// <summary>
    /// A tile to used in the shoppingscene for refreshing the Hero displays
    /// </summary>
    [UICache]
    public class LotteryTile : BaseTile
    {
        #region Variables

        /// <summary>
        /// The material name of the lottery face
        /// </summary>
        private const string facePictureName = "LotteryCircleFace";

        /// <summary>
        /// The material name of the lottery wheel
        /// </summary>
        private const string wheelPictureName = "LotteryCircle";

        /// <summary>
        /// Enables the rotation of the lottery
        /// </summary>
        public bool RotateLottery;

        /// <summary>
        /// Default background panel
        /// </summary>
        private Panel picturePanel;

        /// <summary>
        /// Correct Container for the equipped elements
        /// </summary>
        private Panel pricePanel;

        /// <summary>
        /// Container for the button
        /// </summary>
        private Panel refreshPanel;
        /// <summary>
        /// Container for the equipped State label
        /// </summary>
        private Label equippedLabel;
        /// <summary>
        /// Container for the Lock status
        /// </summary>
        private Label infoLabel;

        /// <summary>
        /// Container for the status Icon
        /// </summary>
        private Panel equippedIconPanel;

        /// <summary>
        /// If it should show the countdown time
        /// </summary>
        private bool showCountdown;

        /// <summary>
        /// The rotating wheel of the lottery
        /// </summary>
        private Panel cogwheelPanel;

        /// <summary>
        /// The face of the lottery
        /// </summary>
        private Panel facePanel;
        #endregion

        #region Data Access

        /// <summary>
        /// Constructs the object
        /// </summary>
        public LotteryTile()
            : this(false)
        {

        }

        /// <summary>
        /// Inherited constructor
        /// </summary>
        /// <param name="constructFromContent">
        /// Whether to load the object from the database
        /// </param>
        public LotteryTile(bool constructFromContent)
            : base(constructFromContent)
        {
            // This reuses another tile's content layout; the children looked up in
            // AssignReferences must exist in it.
            this.contentName = "SarielInfoTile";
            // The wheel does not spin until a caller turns RotateLottery on.
            RotateLottery = false;
            this.showDetailsButton = false;
        }


        /// <summary>
        /// Helper function for getting the references for UI Elements.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            this.picturePanel = GetChild<Panel>("Picture");
            this.pricePanel = GetChild<Panel>("PricePanel");
            // The panel named "GoldPanel" acts as the refresh panel, and "GoldPrice" below
            // receives the reset countdown text.
            this.refreshPanel = GetChild<Panel>("GoldPanel");

            this.equippedIconPanel = this.GetChild<Panel>("GoldIcon");
            this.equippedLabel = GetChild<Label>("GoldPrice");
            // The refresh panel is null-checked here, but Refresh sets it visible without a check.
            if (this.refreshPanel != null)
                this.refreshPanel.Visible = false;

            this.infoLabel = GetChild<Label>("InfoLabel");

            //create a cogwheel panel for the background
            cogwheelPanel = (Panel)picturePanel.Clone();            
            cogwheelPanel.DefaultMaterial.Name =wheelPictureName;
            cogwheelPanel.Margin = new Delta.UserInterface.LayoutProperties.Margin();
            cogwheelPanel.VerticalAlignment = Delta.UserInterface.LayoutProperties.VerticalAlignmentType.Center;
            cogwheelPanel.HorizontalAlignment = Delta.UserInterface.LayoutProperties.HorizontalAlignmentType.Center;
            picturePanel.Add(cogwheelPanel);

            //clone the face of the lottery
            facePanel = (Panel)cogwheelPanel.Clone();
            facePanel.DefaultMaterial.Name = facePictureName;
            facePanel.Margin = new Delta.UserInterface.LayoutProperties.Margin();
            facePanel.VerticalAlignment = Delta.UserInterface.LayoutProperties.VerticalAlignmentType.Center;
            facePanel.HorizontalAlignment = Delta.UserInterface.LayoutProperties.HorizontalAlignmentType.Center;
            cogwheelPanel.Add(facePanel);
        }

        /// <summary>
        /// Updates the scene to the current global state
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            // set the title and reset elements
            Title = Localization.Get("tilehead_shapes_lottery");
            // Clearing the base material leaves only the wheel and face children visible.
            picturePanel.DefaultMaterial.Name = "";
            infoLabel.Text = Localization.Get("tilecontent_shape_lottery");

            // Without randomization rights the whole tile is greyed out; GreyscaleOnly records
            // this state for the base tile.
            if (!rootScene.AccountData.AllowHeroRandomization)
            {
                GreyscaleOnly = true;
                DefaultMaterial.BlendColor = GreyScaleColor;
                picturePanel.DefaultMaterial.BlendColor = GreyScaleColor;
            }
            else
            {
                GreyscaleOnly = false;
                DefaultMaterial.BlendColor = TileColor_Brown;
                picturePanel.DefaultMaterial.BlendColor = Color.White;
            }
            // The countdown is always turned on here, so UpdateControl writes the reset time
            // whenever the wheel is not spinning.
            showCountdown = true;
            
            pricePanel.Visible = true;
            refreshPanel.Visible = true;

            if (equippedIconPanel != null)
            {
                equippedIconPanel.DefaultMaterial.Name = "MiniRefresh";
            }
            
        }

        /// <summary>
        /// Updates the control and rotates the cogrwheel
        /// </summary>
        protected override void UpdateControl()
        {
            base.UpdateControl();
            if (this.Visible && RotateLottery)
            {
                // This turns the wheel 200 units per second regardless of frame rate; for example,
                // a 0.05 second frame adds 10.
                cogwheelPanel.DefaultMaterial.Rotation += Time.Delta * 200;
            }
            else
            {
                // The countdown label is not updated while the wheel spins, so it holds its last
                // value until spinning stops.
                if (showCountdown)
                    equippedLabel.Text = rootScene.GetNextResetTimeDisplayValue();
            }
        }

        /// <summary>
        /// Collects the preload data for this object and all children
        /// </summary>
        /// <param name="data">
        /// The data object to fill
        /// </param>
        public override void GetPreloadData(BasePreloadData data)
        {
            base.GetPreloadData(data);
            // Both lottery materials are preloaded because they are set in code, not in the loaded
            // content.
            data.AddUIMaterial(facePictureName);
            data.AddUIMaterial(wheelPictureName);
        }
        #endregion
    }
}
