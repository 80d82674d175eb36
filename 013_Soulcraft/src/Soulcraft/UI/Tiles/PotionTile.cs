using Delta.Utilities.Datatypes.AntiHack;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles {
	/// <summary>
	/// A tile to show a potion and its prices.
	/// </summary>
	[HideFromEditor]
	[UICache]
	public class PotionTile : PriceTile {
		#region Variables
		private int potionCount;
		protected Label potionMaxLabel;
		protected Label potionLabel;
		internal PotionItem potionItem;
		internal bool isPotionForGoldAvailable;
		internal bool isPotionForSoulAvailable;
		#endregion
		/// <summary>
		/// A long integer depending on the potion item's price.
		/// </summary>
		public SecureLong PotionGoldPrice {
			// Throws until a potion has been generated, because InitializeCustomElements clears
			// potionItem.
			get { return potionItem.GoldPrice; }
		}
		/// <summary>
		/// Creates a new PotionTile.
		/// </summary>
		public PotionTile() : this( false ) { }
		/// <summary>
		/// Creates a new PotionTile.
		/// </summary>
		/// <param name="constructFromContent">Indicates whether the object shall be build by content.</param>
		public PotionTile(bool constructFromContent) : base(constructFromContent) {
			contentName = "PotionTile";
		}
		public override void AssignReferences() {
			base.AssignReferences();
			potionMaxLabel = GetChild<Label>( "PotionCountMax", true );
			potionLabel = GetChild<Label>( "PotionCount", true );
		}
		public override void InitializeCustomElements() {
			base.InitializeCustomElements();
			detailsPopup = Program.RootScene.GetUIInstance<PotionDetailPopup>();
			potionItem = null; // will be generated with refresh
		}
		protected override void OnOpenDetailsPopup(BaseElement sender) {
			PotionTile tile = Program.RootScene.GetClonedTile<PotionTile>();
			tile.GenerateNewPotion();
			(detailsPopup as PotionDetailPopup).LeftCard = tile;
			base.OnOpenDetailsPopup(sender);
		}
		public override void Refresh() {
			base.Refresh();
			// The stored potionCount detects potions gained or used elsewhere, so the price is
			// recalculated.
			if ( potionItem == null || ( player != null && potionCount != player.Potions ) )
				GenerateNewPotion(); // price of potion varies with potion count

			// Uses player without the null check made above, so a missing player throws here.
			potionLabel.Text = player.Potions.ToString();
			potionMaxLabel.Text = "/" + BasePlayer.MaxPotionCount.ToString();
			
			SoulPrice = potionItem.SoulPrice;
			GoldPrice = PotionGoldPrice;

			isPotionForGoldAvailable = false;
			isPotionForSoulAvailable = false;
			// Both price panels stay hidden when the potion cap is reached.
			goldPanel.Visible = false;
			soulPanel.Visible = false;
			if ( player != null && player.Potions < BasePlayer.MaxPotionCount ) {
				isPotionForGoldAvailable = true;
				goldPanel.Visible = true;
				// Uses a strict comparison, so souls exactly equal to the price do not unlock the
				// soul purchase.
				if ( player.Souls > potionItem.SoulPrice ) {
					isPotionForSoulAvailable = true;
					soulPanel.Visible = true;
				}
			}
		}
		/// <summary>
		/// Generates new potion with a new price.
		/// </summary>
		public void GenerateNewPotion() {
			// Stores the count that the price was based on, for the change check in Refresh.
			potionItem = new PotionItem( true, player.Level, player.Potions );
			potionCount = player.Potions;
		}
		/// <summary>
		/// Called when the player tries to buy potion via gold.
		/// </summary>
		public virtual void BuyPotionForGold() {
			int boughtPotions = 1;
			if ( rootScene.BuyForGold( PotionGoldPrice, 8, boughtPotions ) ) {
				player.Potions += boughtPotions;
				rootScene.SaveAccountData = true;
				GenerateNewPotion();
				// GenerateNewPotion already ran, so this Refresh only updates labels and
				// visibility.
				Refresh();
			}
		}
		/// <summary>
		/// Called when the player tries to buy potion via soul.
		/// </summary>
		public void BuyPotionForSoul() {
			int boughtPotions = 1;
			if ( rootScene.BuyForSoul( potionItem.SoulPrice, 8, boughtPotions ) ) {
				player.Potions += boughtPotions;
				rootScene.SaveAccountData = true;
				GenerateNewPotion();
				Refresh();
			}
		}
		/// <summary>
		/// Sets the potion item to null.
		/// </summary>
		public void ResetPotionItem() {
			potionItem = null;
		}
	}
}
