using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles {
	/// <summary>
	/// A tile to show a Package Tile and its information.
	/// </summary>
	[HideFromEditor]
	[UICache]
	public class PackageTile : BaseTile {
		#region Variables
		private EquipmentPackage package;
		private Panel iconPanel;
		private Label priceLabel;
		private Panel picturePanel;
		#endregion
		/// <summary>
		/// The package information this tile refers to.
		/// </summary>
		public EquipmentPackage Package {
			get { return package; }
			// Setting null keeps the old labels and title, because Refresh only runs for a package
			// that is not null.
			set {
				package = value;
				if ( package != null )
					Refresh();
			}
		}
		/// <summary>
		/// Creates a new PackageTile.
		/// </summary>
		public PackageTile() : this( false ) { }
		/// <summary>
		/// Creates a new PackageTile.
		/// </summary>
		/// <param name="constructFromContent">Indicates whether the object shall be build by content.</param>
		public PackageTile(bool constructFromContent) : base(constructFromContent) {
			contentName = "ChestTile";
		}
		public override void AssignReferences() {
			base.AssignReferences();
			picturePanel = GetChild<Panel>("ChestPicture", true);
			iconPanel = GetChild<Panel>("FreeIcon", true);
			priceLabel = GetChild<Label>("FreeLabel", true);
			// The price label is gold because package prices are paid in gold.
			if ( priceLabel != null )
				priceLabel.FontColor = TileColor_Gold;
		}
		public override void InitializeCustomElements() {
			base.InitializeCustomElements();
			detailsPopup = rootScene.GetUIInstance<PackageSuggestionPopup>();
		}
		public override void Refresh() {
			base.Refresh();
			if ( iconPanel != null )
				iconPanel.DefaultMaterial.Name = "MiniGold";
			// A type outside the three cases keeps the previous color, title and picture, but the
			// price is still updated.
			if ( package != null ) {
				// set the title text with localized texts
				switch ( package.Type ) {
					case SuggestionType.Basic:
					DefaultMaterial.BlendColor = TileColor_Brown;
					// The escaped "\\n" puts a backslash-n sequence into the string, not a newline
					// character.
					Title = Localization.Get( "tilehead_sariel_package_basic" ) + "\\n" +
					Localization.Get( "tilehead_sariel_package" );
					if ( picturePanel != null )
						picturePanel.DefaultMaterial.Name = "SarielPackageBasic";
					break;
					case SuggestionType.Advanced:
					DefaultMaterial.BlendColor = TileColor_LightRed;
					Title = Localization.Get( "tilehead_sariel_package_advanced" ) + "\\n" +
					Localization.Get( "tilehead_sariel_package" );
					if ( picturePanel != null )
						picturePanel.DefaultMaterial.Name = "SarielPackagePremium";
					break;
					case SuggestionType.Premium:
					DefaultMaterial.BlendColor = TileColor_Purple;
					Title = Localization.Get( "tilehead_sariel_package_premium" ) + "\\n" +
					Localization.Get( "tilehead_sariel_package" );
					if ( picturePanel != null )
						picturePanel.DefaultMaterial.Name = "SarielPackageVip";
					break;
				}
				// Unlike the panels, priceLabel is used here without a null check.
				priceLabel.Text = package.PackagePrice.ToString();
			}
		}
		protected override void OnOpenDetailsPopup(BaseElement sender) {
			// The base runs first and the popup fields are set afterwards, so the popup receives
			// Package after it is opened.
			base.OnOpenDetailsPopup(sender);
			if (detailsPopup is PackageSuggestionPopup popup)
			{
                popup.IsInterstitial = false;
                popup.Package = package;
				popup.Type = package.Type;
			}
		}
		/// <summary>
		/// Called when player tries to buy a package via gold.
		/// </summary>
		public void BuyForGold() {
			// The price is charged first; the package is granted and the account saved only if
			// BuyForGold returns true. Throws when package is null.
			if ( rootScene.BuyForGold( package.PackagePrice, 17, ( int )package.Type ) ) {
				package.BuyForGold( rootScene.Player );
				rootScene.SaveAccountData = true;
			}
		}

		/// <summary>
		/// Calls the OnOpenDetailsPopup method.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		public void ForceDetailsPopup( BaseElement sender ) {
			OnOpenDetailsPopup( sender );
		}
	}
}
