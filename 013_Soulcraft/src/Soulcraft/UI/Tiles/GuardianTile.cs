/*
 * Shows one guardian spirit as a shop tile and lets it be bought with gold and equipped. Setting
 * Spirit refreshes the tile, which picks one of three exclusive states (equipped, owned, for sale)
 * for its panels and tint, and fills in the name and four skill icons from the spirit. The details
 * handler passes the spirit to the guardian popup together with a cloned tile. BuyForGold spends
 * gold through the root scene, records ownership by the spirit's type, then equips the spirit and
 * flags the account data for saving.
 */
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Guardian;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache(true)]
    public class GuardianTile : BaseTile
    {
        #region Fields

        private GuardianSpirit spirit;
        private Panel guardianIcon;
        private Panel statPanel;
        private Panel skillIcon1;
        private Panel skillIcon2;
        private Panel skillIcon3;
        private Panel skillIcon4;
        private Panel goldPanel;
        private Label goldLabel;
        private Panel soulsPanel;
        private Panel ownedPanel;
        private Panel equippedPanel;
        private Panel onSalePanel;

        #endregion

        #region Properties

        public GuardianSpirit Spirit
        {
            get
            {
                return this.spirit;
            }

            set
            {
                this.spirit = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Write-only. It does nothing until AssignReferences has found the offer panel, and that
        /// method hides the panel again, so set this after the references are assigned.
        /// </summary>
        public bool IsOnSale
        {
            set
            {
                if ( this.onSalePanel != null )
                {
                    this.onSalePanel.Visible = value;
                }
            }
        }

        #endregion

        #region Construction

        public GuardianTile()
            : this( false )
        {
        }

        public GuardianTile( bool constructFromContent )
            : base( constructFromContent )
        {
            this.contentName = "GuardianTile";
        }

        #endregion

        #region Methods

        public override void AssignReferences()
        {
            base.AssignReferences();

            this.guardianIcon = GetChild<Panel>( "GuardianIcon", true );
            this.statPanel = GetChild<Panel>( "StatPanel", true );

            this.skillIcon1 = GetChild<Panel>( "SkillIcon1", true );
            this.skillIcon2 = GetChild<Panel>( "SkillIcon2", true );
            this.skillIcon3 = GetChild<Panel>( "SkillIcon3", true );
            this.skillIcon4 = GetChild<Panel>( "SkillIcon4", true );

            this.goldPanel = GetChild<Panel>( "GoldPanel", true );
            this.goldLabel = GetChild<Label>( "GoldPrice", true );

            // This class hides the souls panel here and never shows it again; the offer panel
            // starts hidden until IsOnSale turns it on.
            this.soulsPanel = GetChild<Panel>( "SoulPanel", true );
            if ( this.soulsPanel != null )
            {
                this.soulsPanel.Visible = false;
            }

            this.ownedPanel = GetChild<Panel>( "OwnedPanel", true );
            this.equippedPanel = GetChild<Panel>( "EquippedPanel", true );

            this.onSalePanel = GetChild<Panel>( "OfferPanel", true );
            if ( this.onSalePanel != null )
            {
                this.onSalePanel.Visible = false;
            }
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            this.detailsPopup = Program.RootScene.GetUIInstance<GuardianPopup>();
        }

        protected override void OnOpenDetailsPopup( BaseElement sender )
        {
            // The popup receives the spirit directly and a clone for its left card; assigning
            // Spirit to the clone refreshes it.
            GuardianPopup popup = this.detailsPopup as GuardianPopup;
            popup.Spirit = this.Spirit;

            GuardianTile tile = rootScene.GetClonedTile<GuardianTile>();
            tile.Spirit = this.Spirit;

            popup.LeftCard = tile;

            base.OnOpenDetailsPopup( sender );
        }

        public override void Refresh()
        {
            base.Refresh();

            this.goldLabel.Text = this.spirit.GoldPrice.ToString();

            // Equipped is checked before owned, so a spirit that is both shows only the equipped
            // panel. The gold price panel shows only for spirits that are neither equipped nor
            // owned.
            if (this.spirit.IsEquipped)
            {
                this.goldPanel.Visible = false;
                this.ownedPanel.Visible = false;
                this.equippedPanel.Visible = true;

                this.DefaultMaterial.BlendColor = TileColor_DarkBlue;
            }
            else if (this.spirit.IsOwned)
            {
                this.goldPanel.Visible = false;
                this.ownedPanel.Visible = true;
                this.equippedPanel.Visible = false;

                this.DefaultMaterial.BlendColor = TileColor_DarkGreen;
            }
            else
            {
                this.goldPanel.Visible = true;
                this.ownedPanel.Visible = false;
                this.equippedPanel.Visible = false;

                this.DefaultMaterial.BlendColor = TileColor_Brown;
            }

            // The name key is the spirit's material name plus "_name"; the same material name also
            // sets the guardian icon.
            this.Title = Localization.Get(this.spirit.MaterialName + "_name");

            this.guardianIcon.DefaultMaterial.Name = this.spirit.MaterialName;
            // Requires at least four skills: indexes 0 to 3 map to the four icon slots.
            this.skillIcon1.DefaultMaterial.Name = this.spirit.SkillSystem.Skills[0].MaterialName;
            this.skillIcon2.DefaultMaterial.Name = this.spirit.SkillSystem.Skills[1].MaterialName;
            this.skillIcon3.DefaultMaterial.Name = this.spirit.SkillSystem.Skills[2].MaterialName;
            this.skillIcon4.DefaultMaterial.Name = this.spirit.SkillSystem.Skills[3].MaterialName;
        }

        /// <summary>
        /// Unless overrideTracking is set, the passed tracking values are replaced by 16 and the
        /// spirit Id. Returns true only if the root scene accepted the gold payment.
        /// </summary>
        public bool BuyForGold(bool overrideTracking = false, int trackParam1 = 0, int trackParam2 = 0)
        {
            bool bought = false;

            if (!overrideTracking)
            {
                trackParam1 = 16;
                trackParam2 = this.spirit.Id;
            }

            if (rootScene.BuyForGold(spirit.GoldPrice, trackParam1, trackParam2))
            {
                bought = true;

                // Ownership is recorded as the spirit's runtime type, not as the instance.
                rootScene.AccountData.OwnedGuardianSet.Add(this.spirit.GetType());

                // A purchased spirit is equipped immediately.
                Equip();
            }

            return bought;
        }

        public void Equip()
        {
            // Replaces the player's guardian and sets SaveAccountData to mark the account data for
            // saving; the tile itself is not refreshed here.
            rootScene.Player.GuardianSpirit = spirit;
            rootScene.SaveAccountData = true;
        }

        #endregion
    }
}
