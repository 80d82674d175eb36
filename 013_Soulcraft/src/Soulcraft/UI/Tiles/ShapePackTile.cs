using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Skills.Shapes;

namespace Soulcraft.UI.Tiles
{
    /// <summary>
    /// The body main tile for the hero shapes in the shoppingscene
    /// </summary>
    [UICache]
    [HideFromEditor]
    public class ShapePackTile : BaseTile
    {
        #region Variables

        /// <summary>
        /// The size ratio for the headline section
        /// </summary>
        private const float headlineHeightFactor = 0.18f;

        /// <summary>
        /// The size ratio for the bottom section
        /// </summary>
        private const float bottomHeightFactor = 0.13f;

        /// <summary>
        /// The panel for hero content
        /// </summary>
        private Panel heroPicturePanel;

        /// <summary>
        /// The label for the hero price
        /// </summary>
        private Label priceLabel;

        /// <summary>
        /// The gold icon if the hero is not owned
        /// </summary>
        private Panel goldIcon;

        #endregion

        #region Data Access

        /// <summary>
        /// Constructs the object
        /// </summary>
        public ShapePackTile()
            : this(false)
        {

        }

        /// <summary>
        /// Inherited constructor
        /// </summary>
        /// <param name="constructFromContent">
        /// Whether to load the object from the database
        /// </param>
        public ShapePackTile(bool constructFromContent)
            : base(constructFromContent)
        {
            // This shares the "HeroTile" content layout with ShapeTile, so the child names looked
            // up below must match it.
            this.contentName = "HeroTile";
        }

        /// <summary>
        /// Helper function for getting the references for UI Elements.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            heroPicturePanel = GetChild<Panel>("HeroPicture");
            this.priceLabel = GetChild<Label>("GoldPrice");
            this.goldIcon = GetChild<Panel>("GoldIcon");

        }

        /// <summary>
        /// Initializes the popup scene data
        /// </summary>
        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();
            // The detail popup is fetched once at initialization and reused every time it is
            // opened.
            detailsPopup = Program.RootScene.GetUIInstance<HeroPackDetailPopup>();
        }

        /// <summary>
        /// Updates the tiles visuals to current state
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            Title = Localization.Get("tilehead_allshapes_pack");

            // display images
            heroPicturePanel.DefaultMaterial.Name = "HeroPack";
            // Once every shape is unlocked the tile shows as owned instead of showing a price.
            if (rootScene.AccountData.UnlockedAllShapes)
            {
                DefaultMaterial.BlendColor = TileColor_DarkGreen;
                priceLabel.Text = Localization.Get("tilestate_owned");
                goldIcon.DefaultMaterial.Name = "MiniOwned";
            }
            else
            {
                DefaultMaterial.BlendColor = TileColor_Brown;
                priceLabel.Text = ShapeManager.Instance.GetAllShapesPackCost().GetValue().ToString();
                goldIcon.DefaultMaterial.Name = "MiniGold";
            }
        }

        /// <summary>
        /// Implements the buy action for the shape pack
        /// </summary>
        /// <returns>
        /// True if item was bought
        /// </returns>
        public bool Buy()
        {
            // The unlocked check comes first, so an account that already owns every shape is never
            // charged. The numeric arguments are passed to BuyForGold exactly as given.
            if (!rootScene.AccountData.UnlockedAllShapes && rootScene.BuyForGold(ShapeManager.Instance.GetAllShapesPackCost(), 29, byte.MinValue))
            {
                Engine.Sound.Play("general_level_up_player_angel");
                rootScene.AccountData.UnlockedAllShapes = true;
                // This flag requests that the changed account data be saved.
                rootScene.SaveAccountData = true;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Overriden click handling for the detail panel
        /// </summary>
        /// <param name="sender">
        /// The window that received the click
        /// </param>
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            //set the hero data
            ShapePackTile tile = rootScene.GetClonedTile<ShapePackTile>();
            tile.Refresh();
            (detailsPopup as HeroPackDetailPopup).LeftCard = tile;
            // LeftCard is assigned before the base method runs, so the popup has its card when it
            // opens.
            base.OnOpenDetailsPopup(sender);
        }

        #endregion
    }
}
