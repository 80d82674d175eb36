using Delta.Utilities.Datatypes.AntiHack;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles {
	/// <summary>
	/// A tile to show prices and ownership states.
	/// </summary>
	[HideFromEditor]
	public abstract class PriceTile : BaseTile {
		#region Variables
		private SecureLong soulPrice;
		private SecureLong goldPrice;
		protected Label goldPriceLabel;
		protected Label soulPriceLabel;
		protected Panel goldPanel;
		protected Panel soulPanel;
		protected Panel ownedPanel;
		protected Panel equippedPanel;
		protected Panel upgradedPanel;
		#endregion
		/// <summary>
		/// Integer value to show in Soul label.
		/// </summary>
		public SecureLong SoulPrice {
			get { return soulPrice; }
			set {
				soulPrice = value;
				if ( soulPriceLabel != null )
					soulPriceLabel.Text = value.ToString();
			}
		}
		/// <summary>
		/// Integer value to show in Gold label.
		/// </summary>
		public SecureLong GoldPrice {
			get { return goldPrice; }
			set {
				goldPrice = value;
				if ( goldPriceLabel != null )
					goldPriceLabel.Text = value.ToString();
			}
		}
		/// <summary>
		/// Boolean value to show if soul price visible or not.
		/// </summary>
		public bool SoulPriceVisible {
			get { return ( soulPanel == null ) ? false : soulPanel.Visible; }
			protected set {
				if ( soulPanel != null )
					soulPanel.Visible = value;
			}
		}
		/// <summary>
		/// Boolean value to show if gold price visible or not.
		/// </summary>
		public bool GoldPriceVisible {
			get { return ( goldPanel == null ) ? false : goldPanel.Visible; }
			protected set {
				if ( goldPanel != null )
					goldPanel.Visible = value;
			}
		}
		/// <summary>
		/// Boolean value to show if owned panel visible or not.
		/// </summary>
		public bool OwnedVisible {
			get { return ( ownedPanel == null ) ? false : ownedPanel.Visible; }
			protected set {
				if ( ownedPanel != null )
					ownedPanel.Visible = value;
			}
		}
		/// <summary>
		/// Boolean value to show if equipped panel visible or not.
		/// </summary>
		public bool EquippedVisible {
			get { return ( equippedPanel == null ) ? false : equippedPanel.Visible; }
			protected set {
				if ( equippedPanel != null )
					equippedPanel.Visible = value;
			}
		}
		/// <summary>
		/// Boolean value to show if upgraded panel visible or not.
		/// </summary>
		public bool UpgradedVisible {
			get { return ( upgradedPanel == null ) ? false : upgradedPanel.Visible; }
			protected set {
				if ( upgradedPanel != null )
					upgradedPanel.Visible = value;
			}
		}
		/// <summary>
		/// Creates a new PriceTile.
		/// </summary>
		public PriceTile() : this( false ) { }
		/// <summary>
		/// Creates a new PriceTile.
		/// </summary>
		/// <param name="constructFromContent">Indicates whether the object shall be build by content.</param>
		public PriceTile(bool constructFromContent) : base(constructFromContent) {
		}
		public override void AssignReferences() {
			base.AssignReferences();
			// Any of these may be null when a layout lacks the child, and every user of them
			// checks for null.
			goldPriceLabel = GetChild<Label>( "GoldPrice", true );
			soulPriceLabel = GetChild<Label>( "SoulPrice", true );
			goldPanel = GetChild<Panel>( "GoldPanel", true );
			soulPanel = GetChild<Panel>( "SoulPanel", true );
			ownedPanel = GetChild<Panel>( "OwnedPanel", true );
			equippedPanel = GetChild<Panel>( "EquippedPanel", true );
			upgradedPanel = GetChild<Panel>( "UpgradedPanel", true );
		}
		/// <summary>
		/// Sets the boolean value of equipped panel to true.
		/// </summary>
		public void SetEquippedVisible() {
			GoldPriceVisible = false;
			SoulPriceVisible = false;
			OwnedVisible = false;
			EquippedVisible = true;
			UpgradedVisible = false;
		}
		/// <summary>
		/// Sets the boolean value of owned panel to true.
		/// </summary>
		public void SetOwnedVisible() {
			GoldPriceVisible = false;
			SoulPriceVisible = false;
			EquippedVisible = false;
			OwnedVisible = true;
			UpgradedVisible = false;
		}
		/// <summary>
		/// Sets the boolean value of upgraded panel to true.
		/// </summary>
		public void SetUpgradedVisible() {
			GoldPriceVisible = false;
			SoulPriceVisible = false;
			EquippedVisible = false;
			OwnedVisible = false;
			UpgradedVisible = true;
		}
		/// <summary>
		/// Sets the boolean value of gold and soul prices.
		/// </summary>
		public void SetPricesVisible() {
			GoldPriceVisible = true;
			SoulPriceVisible = true;
			EquippedVisible = false;
			OwnedVisible = false;
			UpgradedVisible = false;
		}
		/// <summary>
		/// Sets the boolean value of every textlabel to false.
		/// </summary>
		public void SetFooterInvisible() {
			GoldPriceVisible = false;
			SoulPriceVisible = false;
			EquippedVisible = false;
			OwnedVisible = false;
			UpgradedVisible = false;
		}
	}
}
