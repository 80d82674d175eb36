/*
 * Displays one defense enemy or unit as a card that reuses the item tile layout, with a picture, a
 * level or value line, four quality dots and the gold and defense-point prices inherited from
 * PriceTile. AssignReferences must run before the display setters, because it looks up the child
 * panels and labels they write to and hides the offer-related children this card never shows. Each
 * Show method first resets the card through ShowEmpty and then turns on the parts its mode needs.
 * Refresh then derives the dot and title colour from Quality and the background tint from the
 * equipped and owned flags.
 */
namespace Soulcraft.UI.Tiles
{
    using Delta;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Scenes.Tiles;
    
    [UICacheAttribute()]
    [HideFromEditorAttribute()]
    public class DefenseEnemyTile : PriceTile
    {
        public string PopupHeader { get; set; }
        public Soulcraft.Social.DefenseEnemy DefenseEnemy { get; set; }
        /// <summary>
        /// When null, the details button opens nothing; see OnOpenDetailsPopup.
        /// </summary>
        public Soulcraft.Entities.Units.BaseUnit Unit { get; set; }

        /// <summary>
        /// Proxies the material name of the picture panel. Until AssignReferences has found the
        /// panel, reads return an empty string and writes are dropped.
        /// </summary>
        public string PictureName { 
            get 
            {
                if (itemPicturePanel == null || itemPicturePanel.DefaultMaterial == null)
                {
                    return ""; 
                }
                return itemPicturePanel.DefaultMaterial.Name;
            } 
            set 
            {
                if (itemPicturePanel != null)
                {
                    itemPicturePanel.DefaultMaterial.Name = value;  
                }
            }
        }

        private Panel itemPicturePanel;
        private bool showValue;

        /// <summary>
        /// Toggles the value and its caption label together. The setter writes to both labels
        /// directly, so AssignReferences must have run first.
        /// </summary>
        public bool ShowValue
        {
            get
            {
                return showValue;
            }
            set
            {
                showValue = value;
                valueLabel.Visible = showValue;
                valueTextLabel.Visible = showValue;
            }
        }
        
        private Label valueLabel;

        /// <summary>
        /// Like PictureName, this reads as an empty string and ignores writes while the label is
        /// not yet assigned.
        /// </summary>
        public string Value { 
            get 
            {
                if (valueLabel == null)
                {
                    return ""; 
                }
                return valueLabel.Text;
            } 
            set 
            {
                if (valueLabel != null)
                {
                    valueLabel.Text = value;  
                }
            }
        }
        
        private Label valueTextLabel;
        
        public string ValueText { 
            get 
            {
                if (valueTextLabel == null)
                {
                    return ""; 
                }
                return valueTextLabel.Text;
            } 
            set 
            {
                if (valueTextLabel != null)
                {
                    valueTextLabel.Text = value;  
                }
            }
        }

        private bool showQuality;

        /// <summary>
        /// The setter is private, so callers switch the dots only through the Show methods. It
        /// loops over the four dots found in AssignReferences.
        /// </summary>
        public bool ShowQuality
        {
            get 
            {
                return showQuality;
            }
            private set
            {
                showQuality = value;
                for (int i = 0;i < 4;i++)
                {
                    dotPanel[i].Visible = showQuality;
                }
            }
        }
        
        private int quality;

        /// <summary>
        /// Clamped to 1..4, then the first Quality dots get the full material and the rest get the
        /// empty one. For example, 6 becomes 4 with all dots full, and 2 fills dots 0 and 1 and
        /// leaves 2 and 3 empty.
        /// </summary>
        public int Quality
        {
            get 
            {
                return quality;
            }
            set
            {
                quality = Delta.Utilities.Helpers.MathHelper.Clamp(value, 1, 4);
                for (int i = 0;i < 4;i++)
                {
                    if (i <= quality - 1)
                    {
                        dotPanel[i].DefaultMaterial.Name = "ItemDotFull";
                    }
                    else
                    {
                        dotPanel[i].DefaultMaterial.Name = "ItemDotEmpty";
                    }
                }
            }
        }
        
        /// <summary>
        /// Holds Dot1 to Dot4 at indices 0 to 3, matching the fixed count of 4 in the Quality and
        /// ShowQuality loops.
        /// </summary>
        private Panel[] dotPanel;
        private Panel goldIconPanel;
        private Panel soulIconPanel;
        protected Panel equippedIconPanel;
        protected Label equippedLabel;
        
        public bool IsAvailable { get; set; }
        
        public int EnemyIndex { get; set; }
        
        public DefenseEnemyTile()
            : this(false)
        {
        }
        
        /// <summary>
        /// Loads the shared ItemTile content. Defaults go to the backing fields rather than the
        /// setters because the child dots and labels are not looked up until AssignReferences.
        /// </summary>
        public DefenseEnemyTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "ItemTile";
            this.quality = 1;
            this.showQuality = true;
            this.showValue = true;
            
        }
        
        public override void Refresh()
        {
            base.Refresh();
            // The soul price slot is restyled for defense points here, and AssignReferences gives
            // it the defense-points icon.
            soulPriceLabel.FontColor = FontColor_DefensePoints;
            
            // Quality stays within 1..4, so this chain covers every value: 4 is gold, 3 purple, 2
            // blue and 1 white.
            if (Quality > 3)
            {
                SetupQualityColor(TileColor_Gold);
            }
            else if (Quality > 2)
            {
                SetupQualityColor(TileColor_Purple);
            }
            else if (Quality > 1)
            {
                SetupQualityColor(TileColor_Blue);
            }
            else
            {
                SetupQualityColor(Delta.Utilities.Datatypes.Color.White);
            }
            
            // Equipped takes precedence over owned, and a card with neither gets the brown tint.
            // That also replaces a tint set earlier by ShowBareInfo.
            if (EquippedVisible)
            {
                DefaultMaterial.BlendColor = TileColor_DarkBlue;
                ActiveMaterial.BlendColor = TileColor_DarkBlue;
            }
            else if (OwnedVisible)
            {
                DefaultMaterial.BlendColor = TileColor_DarkGreen;
                ActiveMaterial.BlendColor = TileColor_DarkGreen;
            }
            else
            {
                DefaultMaterial.BlendColor = TileColor_Brown;
                ActiveMaterial.BlendColor = TileColor_Brown;
            }
        }
        
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // Without a Unit the details button does nothing. The preview popup is fetched and
            // given the header and unit before the base call opens it.
            if (Unit != null)
            {
                detailsPopup = Program.RootScene.GetUIInstance<Soulcraft.UI.Scenes.Popups.Menu.UnitPreviewPopup>();
                Soulcraft.UI.Scenes.Popups.Menu.UnitPreviewPopup popup = detailsPopup as Soulcraft.UI.Scenes.Popups.Menu.UnitPreviewPopup;
                popup.HeaderText = PopupHeader;
                popup.PreviewUnit = Unit;

                base.OnOpenDetailsPopup(sender);
            }
        }
        
        /// <summary>
        /// Hides every optional part and sets the picture to the Location00 material. The other
        /// Show methods call this first so that no flag from a previous mode carries over.
        /// </summary>
        public void ShowEmpty()
        {
            this.PictureName = "Location00";
            this.EquippedVisible = false;
            this.OwnedVisible = false;
            this.ShowQuality = false;
            this.ShowValue = false;
            this.ShowDetailsButton = false;
            this.GoldPriceVisible = false;
            this.SoulPriceVisible = false;
        }

        /// <summary>
        /// Derives Quality from the gap between the unit level and the player's level, plus 3.
        /// Level 12 against player level 10 gives 5, which is clamped to 4; level 8 against 10
        /// gives 1.
        /// </summary>
        public void ShowEquipped(string iconName, int level)
        {
            this.ShowEmpty();
            this.PictureName = iconName;
            this.EquippedVisible = true;
            this.ShowValue = true;
            this.ShowDetailsButton = true;
            this.Value = level.ToString();
            this.ValueText = Delta.UserInterface.I18n.Localization.Get("stats_level");
            this.Quality = level - rootScene.Player.Level + 3;
        }

        /// <summary>
        /// Owned mode shows the quality dots plus a caller-supplied number and caption, and the
        /// next Refresh applies the green tint.
        /// </summary>
        public void ShowOwned(string iconName, int quality, int value, string valueText)
        {
            this.ShowEmpty();
            this.PictureName = iconName;
            this.OwnedVisible = true;
            this.ShowQuality = true;
            this.ShowValue = true;
            this.ShowDetailsButton = true;
            this.Quality = quality;
            this.Value = value.ToString();
            this.ValueText = valueText;
        }
        
        /// <summary>
        /// Level-only display with a blue-gray tint and no dots or details button. The tint is
        /// written straight to the material, so it lasts only until a Refresh resets it from the
        /// equipped and owned flags.
        /// </summary>
        public void ShowBareInfo(string iconName, int level)
        {
            this.ShowEmpty();
            DefaultMaterial.BlendColor = TileColor_BlueGray;
            
            this.PictureName = iconName;
            this.OwnedVisible = false;
            this.ShowQuality = false;
            this.ShowValue = true;
            this.Value = level.ToString();
            this.ValueText = Delta.UserInterface.I18n.Localization.Get("stats_level");
            this.showDetailsButton = false;
        }
        
        /// <summary>
        /// Price mode shows the level plus both prices, which arrive as SecureLong values and are
        /// forwarded to the PriceTile properties.
        /// </summary>
        public void ShowDefensePrice(string iconName, int level, Delta.Utilities.Datatypes.AntiHack.SecureLong goldPrice, Delta.Utilities.Datatypes.AntiHack.SecureLong soulPrice)
        {
            this.ShowEmpty();
            this.PictureName = iconName;
            this.ShowValue = true;
            this.ShowDetailsButton = true;
            this.GoldPriceVisible = true;
            this.SoulPriceVisible = true;
            this.Value = level.ToString();
            this.ValueText = Delta.UserInterface.I18n.Localization.Get("stats_level");
            this.SoulPrice = soulPrice;
            this.GoldPrice = goldPrice;
        }
        
        /// <summary>
        /// Tints each quality dot and the title with the given colour, or with white when the dots
        /// are hidden.
        /// </summary>
        private void SetupQualityColor(Delta.Utilities.Datatypes.Color color)
        {
            for (int i = 0;i < dotPanel.Length;i++)
            {
                dotPanel[i].DefaultMaterial.BlendColor = ShowQuality ? color : Delta.Utilities.Datatypes.Color.White;
            }
            titleLabel.FontColor = ShowQuality ? color : Delta.Utilities.Datatypes.Color.White;                
        }
        
        /// <summary>
        /// Looks up children of the ItemTile content by name, passing true on every lookup. The
        /// arrow, offer, expired, goldmember and weak elements are hidden because this card shows
        /// none of them.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            itemPicturePanel = GetChild<Panel>("ItemPicture", true);
            GetChild<Panel>("Arrow", true).Visible = false;
            valueLabel = GetChild<Label>("Value", true);
            valueTextLabel = GetChild<Label>("Buff", true);
            
            // Dot names are 1-based, so index i maps to Dot(i+1).
            dotPanel = new Panel[4];
            for (int i = 0;i < 4;i++)
            {
                dotPanel[i] = GetChild<Panel>("Dot" + (i + 1), true);
            }
            
            GetChild<Panel>("ActiveOffer", true).Visible = false;
            GetChild<Panel>("ExpiredOffer", true).Visible = false;
            GetChild<Panel>("OfferPanel", true).Visible = false;
            GetChild<Panel>("OfferRight", true).Visible = false;
            GetChild<Label>("ExpiredLabel", true).Visible = false;
            GetChild<Label>("OfferLeftLabel", true).Visible = false;
            GetChild<Label>("OfferRightLabel", true).Visible = false;
            GetChild<Panel>("GoldmemberPanel", true).Visible = false;
            GetChild<Label>("WeakLabel", true).Visible = false;
            
            goldIconPanel = GetChild<Panel>("GoldIcon", true);
            goldPriceLabel = GetChild<Label>("GoldPrice", true);
            soulIconPanel = GetChild<Panel>("SoulIcon", true);
            // The soul icon is swapped for the defense-points image, so the second price reads as
            // defense points.
            soulIconPanel.DefaultMaterial.Name = "MiniDefensePoints";
            soulPriceLabel = GetChild<Label>("SoulPrice", true);
            equippedIconPanel = GetChild<Panel>("EquippedIcon", true);
            equippedLabel = GetChild<Label>("EquippedLabel", true);
        }
    }
}
