/*
 * Shows a hint with a picture and an optional timer badge. The picture is either an item category
 * image chosen by equipment slot or the panel's own default image. AssignReferences captures the
 * picture panel's original material as the fallback. Refresh swaps in an item material for the
 * slot and toggles the timer badge, and UpdateControl rewrites the badge text on every update
 * according to TimerType. The six item materials are created in the constructor and their names
 * are registered for preloading. Opening the details copies the texts, slot, picture and tile
 * material onto a clone shown in the hint popup with the long text.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Materials;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class HintTile : BaseTile
    {
        #region Fields

        /// <summary>
        /// Header and long text used only by the details popup, not shown on the tile.
        /// </summary>
        public string SarielsPopupLongText;

        public string SarielsPopupHeaderText;

        private EquipmentType equipmentSlotType;

        /// <summary>
        /// Fallback picture for the hint panel. AssignReferences fills it from the panel's original
        /// default material, and Refresh uses it when no slot image applies.
        /// </summary>
        private Material sarielMaterial;

        private bool isTargas;

        protected Label hintLabel;
        protected Panel sarielPanel;
        private Material amuletMaterial;
        private Material armorMaterial;
        private Material bootsMaterial;
        private Material gemMaterial;
        private Material helmetMaterial;
        protected Material weaponMaterial;

        private Panel equippedPanel;
        private Panel equippedIconPanel;
        private Label equippedLabel;

        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes go straight to the hint label; before AssignReferences, reads return an
        /// empty string and writes are dropped.
        /// </summary>
        public string SarielsHintText
        {
            get
            {
                if (this.hintLabel == null)
                {
                    return "";
                }
                return this.hintLabel.Text;
            }

            set
            {
                if (this.hintLabel != null)
                {
                    this.hintLabel.Text = value;
                }
            }
        }

        /// <summary>
        /// Plain setter with no refresh, so a new slot shows only after the next Refresh.
        /// </summary>
        public EquipmentType EquipmentSlotType
        {
            get
            {
                return this.equipmentSlotType;
            }

            set
            {
                this.equipmentSlotType = value;
            }
        }

        public Material SarielMaterial
        {
            get
            {
                return this.sarielMaterial;
            }

            set
            {
                this.sarielMaterial = value;
            }
        }

        /// <summary>
        /// Unlike the slot, this setter applies its tint to DefaultMaterial at once.
        /// </summary>
        public bool IsTargas
        {
            get
            {
                return this.isTargas;
            }
            set
            {
                this.isTargas = value;
                if (this.isTargas)
                {
                    this.DefaultMaterial.BlendColor = TileColor_TargasColor;
                }
                else
                {
                    this.DefaultMaterial.BlendColor = TileColor_BlueGray;
                }
            }
        }

        /// <summary>
        /// None hides the timer badge; other values choose the badge text in UpdateControl.
        /// </summary>
        public TilesTimerType TimerType { get; set; }

        #endregion

        #region Construction

        public HintTile()
            : this(false)
        {
        }

        public HintTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "HintTile";

            // Invalid matches no slot case, so Refresh falls back to the original picture.
            this.EquipmentSlotType = EquipmentType.Invalid;

            // The item materials are built by name up front so that GetPreloadData can list them;
            // weaponMaterial is protected, so derived tiles can replace it.
            this.amuletMaterial = new Material("ItemsAmulets");
            this.armorMaterial = new Material("ItemsArmor");
            this.bootsMaterial = new Material("ItemsBoots");
            this.gemMaterial = new Material("ItemsGems");
            this.helmetMaterial = new Material("ItemsHelmet");
            this.weaponMaterial = new Material("ItemsWeapon");

            this.TimerType = TilesTimerType.None;
        }

        #endregion

        #region Methods

        public override void AssignReferences()
        {
            base.AssignReferences();

            this.hintLabel = GetChild<Label>("Hint", true);
            this.sarielPanel = GetChild<Panel>("Sariel", true);
            if (this.sarielPanel != null)
            {
                // Taken before Refresh ever swaps the panel's material, so it keeps the panel's
                // own image as the fallback.
                this.sarielMaterial = this.sarielPanel.DefaultMaterial;
            }

                this.equippedPanel = GetChild<Panel>("EquippedPanel", true);
                this.equippedIconPanel = GetChild<Panel>("EquippedIcon", true);
                this.equippedLabel = GetChild<Label>("EquippedLabel", true);

        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            this.detailsPopup = Program.RootScene.GetUIInstance<SarielsHintPopup>();
        }

        public override void GetPreloadData(BasePreloadData data)
        {
            base.GetPreloadData(data);

            // Registers all six item materials, whatever the current slot is.
            data.AddUIMaterial(this.amuletMaterial.Name);
            data.AddUIMaterial(this.armorMaterial.Name);
            data.AddUIMaterial(this.bootsMaterial.Name);
            data.AddUIMaterial(this.gemMaterial.Name);
            data.AddUIMaterial(this.helmetMaterial.Name);
            data.AddUIMaterial(this.weaponMaterial.Name);
        }

        public override void Refresh()
        {
            base.Refresh();

            if (this.sarielPanel != null)
            {
                bool defaultUsed = false;

                // The SecondaryGem slot uses the gem image. Invalid and any slot without a case
                // leave defaultUsed false and get the fallback picture.
                switch (this.EquipmentSlotType)
                {
                    case EquipmentType.Amulet:
                        defaultUsed = AssignSarielImage(this.amuletMaterial);
                        break;
                    case EquipmentType.Armor:
                        defaultUsed = AssignSarielImage(this.armorMaterial);
                        break;
                    case EquipmentType.Boots:
                        defaultUsed = AssignSarielImage(this.bootsMaterial);
                        break;
                    case EquipmentType.Helmet:
                        defaultUsed = AssignSarielImage(this.helmetMaterial);
                        break;
                    case EquipmentType.SecondaryGem:
                        defaultUsed = AssignSarielImage(this.gemMaterial);
                        break;
                    case EquipmentType.Weapon:
                        defaultUsed = AssignSarielImage(this.weaponMaterial);
                        break;
                }

                // Also reached when a slot's material is null.
                if (!defaultUsed)
                {
                    this.AssignSarielImage(this.sarielMaterial);
                }
            }

            if (this.equippedPanel != null)
            {
                // The badge shows whenever a timer type is set, and its icon is always
                // MiniRefresh.
                this.equippedPanel.Visible = (this.TimerType != TilesTimerType.None);

                if (this.equippedIconPanel != null)
                {
                    this.equippedIconPanel.DefaultMaterial.Name = "MiniRefresh";
                }
            }
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            if ( this.TimerType != TilesTimerType.None && this.equippedLabel != null )
            {
                // Radio track and free shop item timers show the countdown to the next reset, and
                // GoOnline shows the daily login text. Any other type leaves the label unchanged.
                switch (this.TimerType)
                {
                    case TilesTimerType.RadioTrackFree:
                    case TilesTimerType.RadioTrackGoldmember:
                    case TilesTimerType.ShopItemFree:
                        this.equippedLabel.Text = rootScene.GetNextResetTimeDisplayValue();
                        break;
                    case TilesTimerType.GoOnline:
                        this.equippedLabel.Text = Localization.Get("tilecontent_gold_daily_login");
                        break;
                }
            }
        }

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            SarielsHintPopup popup = this.detailsPopup as SarielsHintPopup;
            // The clone gets this tile's texts, slot, fallback picture and tile material, and is
            // marked inactive once it is placed in the popup.
            HintTile tile = Program.RootScene.GetClonedTile<HintTile>();
            tile.SarielMaterial = this.sarielMaterial;
            tile.Title = this.Title;
            tile.SarielsHintText = this.SarielsHintText;
            tile.SarielsPopupHeaderText = this.SarielsPopupHeaderText;
            tile.SarielsPopupLongText = this.SarielsPopupLongText;
            tile.EquipmentSlotType = this.EquipmentSlotType;
            tile.DefaultMaterial = this.DefaultMaterial;
            popup.LeftCard = tile;
            popup.LeftCard.Active = false;

            // The popup's header and body come from the two public popup text fields, not from the
            // tile's hint label.
            popup.HeaderText = this.SarielsPopupHeaderText;
            popup.DetailText = this.SarielsPopupLongText;

            base.OnOpenDetailsPopup(sender);
        }

        /// <summary>
        /// Returns true only when both the material and the panel exist; false lets Refresh fall
        /// back to sarielMaterial.
        /// </summary>
        private bool AssignSarielImage(Material material)
        {
            if (material != null && this.sarielPanel != null)
            {
                this.sarielPanel.DefaultMaterial = material;
                return true;
            }

            return false;
        }
        #endregion
    }
}
