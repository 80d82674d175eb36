using Delta.UserInterface.Controls;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using System;
using System.Linq;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.Skills.Shapes;
using Delta.Utilities.Datatypes;
using Soulcraft.UI.Notifications.Tutorial;

namespace Soulcraft.UI.Tiles
{
    /// <summary>
    /// The main hero tile for the shapes and pack
    /// </summary>
    [UICache]
    [HideFromEditor]
    public class ShapeTile : BaseTile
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
        /// The displayed shape
        /// </summary>
        private ShapeData data;

        /// <summary>
        /// Whether to hide the pricing on the tile
        /// </summary>
        private bool hidePrice;

        /// <summary>
        /// A representation of the skin
        /// </summary>
        private BasePlayerSkin skin;

        /// <summary>
        /// The panel for hero content
        /// </summary>
        private Panel skinPanel;

        /// <summary>
        /// The panel containing the offers case
        /// </summary>
        private Panel offerPanel;

        /// <summary>
        /// The left prt of the panel
        /// </summary>
        private Panel offerLeftPanel;

        /// <summary>
        /// The right part of the panel
        /// </summary>
        private Panel offerRightPanel;

        /// <summary>
        /// The icon on the top right corner indicating higher offers
        /// </summary>
        private Panel buffIconPanel;

        /// <summary>
        /// The gold icon if the hero is not owned
        /// </summary>
        private Panel goldIcon;

        /// <summary>
        /// The label for the hero price
        /// </summary>
        private Label priceLabel;

        /// <summary>
        /// The panel for hero rarity
        /// </summary>
        private Panel bottomPanel;
        

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the data for this tile
        /// </summary>
        public ShapeData Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
                // Assigning data redraws at once; a null value leaves the previous visuals in
                // place.
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets whether to hide the pricing information on the tile
        /// </summary>
        public bool HidePrice
        {
            get
            {
                return hidePrice;
            }
            set
            {
                hidePrice = value;
                // This touches child panels, so it must not be set before AssignReferences has
                // run.
                goldIcon.Visible = !value;
                priceLabel.Visible = !value;
            }
        }

        /// <summary>
        /// Gets or sets wether to show the rarity info
        /// </summary>
        public bool ShowBottom
        {
            get;
            set;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Constructs the object
        /// </summary>
        public ShapeTile()
            : this(false)
        {

        }

        /// <summary>
        /// Inherited constructor
        /// </summary>
        /// <param name="constructFromContent">
        /// Whether to load the object from the database
        /// </param>
        public ShapeTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "HeroTile";
        }

        /// <summary>
        /// Helper function for getting the references for UI Elements.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            skinPanel = GetChild<Panel>("HeroPicture");
            this.offerPanel = GetChild<Panel>("OfferPanel");
            this.offerLeftPanel = GetChild<Panel>("OfferLeft");
            this.offerRightPanel = GetChild<Panel>("OfferRight");
            this.buffIconPanel = GetChild<Panel>("BuffIcon");
            
            this.goldIcon = GetChild<Panel>("GoldIcon");
            this.priceLabel = GetChild<Label>("GoldPrice");
            this.bottomPanel = GetChild<Panel>("Bottom");
        }

        /// <summary>
        /// Updates the tiles visuals to current state
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            if (Data != null)
            {
                // The localization key is built from the lower-cased type name, for example
                // "shape_name_" followed by the type in lower case.
                Title = Localization.Get("shape_name_" + Data.Type.ToString().ToLower());

                // display images
                skinPanel.DefaultMaterial.Name = "Hero" + Data.Type;
                // The shape type is passed on as the skin id, so both must share values.
                SwitchSkin(Data.Type);

                // display price
                if (GreyscaleOnly)
                {
                    DefaultMaterial.BlendColor = TileColor_BlueGray;
                    skinPanel.DefaultMaterial.BlendColor = GreyScaleColor;
                    priceLabel.FontColor = GreyScaleColor;
                    goldIcon.DefaultMaterial.BlendColor = GreyScaleColor;
                }
                else if (Data.Type == player.ShapeId && !(rootScene.AccountData.GetTutorialState(DynamicTutorialId.Initial) == 1))
                {
                    DefaultMaterial.BlendColor = TileColor_DarkBlue;
                    priceLabel.Text = Localization.Get("tilestate_equipped");
                    priceLabel.FontColor = Color.White;
                    // An equipped shape that is not owned is the current free hero, so it shows
                    // the free icon.
                    if (rootScene.AccountData.OwnedShapeSet.Contains(Data.Type.ToString()) || rootScene.AccountData.UnlockedAllShapes)
                        goldIcon.DefaultMaterial.Name = "MiniEquip";
                    else
                        goldIcon.DefaultMaterial.Name = "MiniFree";
                }
                else if (rootScene.AccountData.OwnedShapeSet.Contains(Data.Type.ToString()) || rootScene.AccountData.UnlockedAllShapes)
                {
                    DefaultMaterial.BlendColor = TileColor_LightGreen;
                    goldIcon.DefaultMaterial.Name = "MiniOwned";
                    priceLabel.Text = Localization.Get("tilestate_owned");
                    priceLabel.FontColor = Color.White;
                }
                else if (rootScene.Player.CurrentFreeHero == Data.Type)
                {
                    DefaultMaterial.BlendColor = TileColor_LightGreen;
                    priceLabel.FontColor = Color.White;
                    priceLabel.Text = Localization.Get("tilestate_free");
                    goldIcon.DefaultMaterial.Name = "MiniFree";
                }
                else
                {
                    // Only this branch resets the title, picture and icon colours to white. The
                    // other branches keep any greyscale colours from an earlier refresh.
                    titleLabel.FontColor = Color.White;
                    DefaultMaterial.BlendColor = TileColor_Brown;
                    skinPanel.DefaultMaterial.BlendColor = Color.White;
                    goldIcon.DefaultMaterial.BlendColor = Color.White;
                    goldIcon.DefaultMaterial.Name = "MiniGold";
                    priceLabel.FontColor = Color.Gold;
                    priceLabel.Text = ShapeManager.Instance.GetShapeCost(Data.Type).GetValue().ToString();
                }
                bottomPanel.Visible = ShowBottom;
            }
        }

        /// <summary>
        /// Equips the shape and updates the visuals
        /// </summary>
        public void Apply()
        {
            // The shape is equipped before the player is rebuilt and the tile redrawn, so Refresh
            // sees it as equipped.
            rootScene.Player.ShapeId = Data.Type;
            rootScene.Player.UpdateShape();
            Refresh();
        }

        /// <summary>
        /// Implements the buy action for the shape
        /// </summary>
        /// <returns>
        /// True if item was bought
        /// </returns>
        public bool Buy()
        {
            // This reads skin.SkinId, so SwitchSkin must have run in a refresh with data set;
            // otherwise skin is null.
            if (rootScene.BuyForGold(ShapeManager.Instance.GetShapeCost(Data.Type), 28, (byte)skin.SkinId))
            {
                // The shape is recorded as owned before Apply, so the equipped icon shows as owned
                // rather than free.
                rootScene.AccountData.OwnedShapeSet.Add(data.Type.ToString());
                Apply();
                rootScene.SaveAccountData = true;
                // Apply already refreshes; this second refresh runs after the save flag is set.
                Refresh();
                var popup = rootScene.GetUIInstance<TutorialHeroConfirmationPopup>();
                popup.ConfirmNewlyAcquiredHero = true;
                popup.Shape = Data;
                rootScene.OpenPopupScene(popup);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Switches the player skin
        /// </summary>
        /// <param name="id">
        /// The skin id to change to
        /// </param>
        private void SwitchSkin(SkinId id)
        {
            // A new skin object is created only when the id changes. An id not listed below keeps
            // the previous skin.
            if (skin == null || skin.SkinId != id)
            {
                switch (id)
                {
                    case SkinId.Basic:
                        skin = new BasicPlayerSkin();
                        break;
                    case SkinId.Bro:
                        skin = new BroPlayerSkin();
                        break;
                    case SkinId.Crystal:
                        skin = new CrystalPlayerSkin();
                        break;
                    case SkinId.Gladiator:
                        skin = new GladiatorSkin();
                        break;
                    case SkinId.Gold:
                        skin = new GoldPlayerSkin();
                        break;
                    case SkinId.Santa:
                        skin = new SantaPlayerSkin();
                        break;
                    case SkinId.SwiftWing:
                        skin = new SwiftWingPlayerSkin();
                        break;
                    case SkinId.Thief:
                        skin = new ThiefPlayerSkin();
                        break;
                    case SkinId.Veteran:
                        skin = new VeteranSkin();
                        break;
                    case SkinId.Viking:
                        skin = new VikingPlayerSkin();
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the detail popup
        /// </summary>
        /// <param name="sender">
        /// The triggering element
        /// </param>
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // The base handler runs first, and then this tile opens its own popup with the skills
            // hidden.
            base.OnOpenDetailsPopup(sender);
            var popup = rootScene.GetUIInstance<ShapeDetailPopup>();
            popup.Shape = Data;
            popup.SkillsShown = false;
            rootScene.OpenPopupScene(popup);
        }
        #endregion
    }
}
