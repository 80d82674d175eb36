using Delta.Utilities.Datatypes.AntiHack;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.Helpers.Recommendations;

namespace Soulcraft.UI.Tiles {
	/// <summary>
	/// A tile to show a Potion Pack tile and its potion.
	/// </summary>
	[HideFromEditor]
	[UICache]
	public class PotionPackTile : PriceTile {
		#region Variables
		/// <summary>
		/// The constant to show bonus potion number in this tile.
		/// </summary>
		public const int NumberOfBonusPotions = 1;
		/// <summary>
		/// The constant to show potion amount in this tile.
		/// </summary>
		public const int PotionCount = 2;
		internal PotionItem potionItem;
		internal bool isPotionForGoldAvailable;
		internal bool isPotionForSoulAvailable;
		#endregion
		/// <summary>
		/// A long integer depending on the potion item's price.
		/// </summary>
		public SecureLong PotionGoldPrice {
			// The pack price is twice the single-potion price, yet it gives PotionCount plus the
			// bonus, which is 3 potions. For example, a price of 40 gives 80.
			get { return ( SecureLong )( ( long )potionItem.GoldPrice * 2 ); }
		}
		/// <summary>
		/// The package's popup.
		/// </summary>
		public PackageSuggestionPopup PackagePopup { get; set; }
		/// <summary>
		/// How far Sariel's recommendation to buy the pack has come.
		/// </summary>
		public RecommendationState State { get; private set; }
		/// <summary>
		/// Creates a new PotionPackTile.
		/// </summary>
		public PotionPackTile() : this( false ) { }
		/// <summary>
		/// Creates a new PotionPackTile.
		/// </summary>
		/// <param name="constructFromContent">Indicates whether the object shall be build by content.</param>
		public PotionPackTile(bool constructFromContent) : base(constructFromContent) {
			contentName = "PotionPackTile";
		}
		public override void Refresh() {
			base.Refresh();
			// GenerateNewPotion calls Refresh again, but by then potionItem is set, so the
			// recursion stops after one level.
			if ( potionItem == null )
				GenerateNewPotion();

			isPotionForGoldAvailable = false;
			isPotionForSoulAvailable = false;
			// Needs room for the extra potions under the cap. The check uses -2 while the purchase
			// adds 3.
			if ( player != null && player.Potions < BasePlayer.MaxPotionCount - 2 && rootScene.AccountData.Gold >= PotionGoldPrice )
				isPotionForGoldAvailable = true;
			// isPotionForSoulAvailable is never set here, so soul purchases of packs stay
			// disabled.
			GoldPrice = PotionGoldPrice;
		}
		public override void InitializeCustomElements() {
			base.InitializeCustomElements();
			detailsPopup = Program.RootScene.GetUIInstance<PotionPackDetailPopup>();
			GenerateNewPotion();
		}
		protected override void OnOpenDetailsPopup(BaseElement sender) {
			PotionPackTile tile = Program.RootScene.GetClonedTile<PotionPackTile>();
			tile.GenerateNewPotion();
			(detailsPopup as PotionPackDetailPopup).LeftCard = tile;
			base.OnOpenDetailsPopup(sender);
		}
		/// <summary>
		/// Generates new potion with a new price.
		/// </summary>
		public void GenerateNewPotion() {
			// The price depends on the player's level and current potions, so it must be
			// regenerated after each purchase. Needs a non-null player.
			potionItem = new PotionItem( true, player.Level, player.Potions );
			Refresh();
		}
		public bool IsPackageBuyable(SecureLong gold, bool updateState) {
			bool result = gold >= PotionGoldPrice;
			// An executed recommendation keeps its state.
			if (updateState && State != RecommendationState.Executed)
				State = result ? RecommendationState.Possible : RecommendationState.Impossible;
			return result;
		}
		/// <summary>
		/// Buys the pack for gold and books the price on the receipt.
		/// </summary>
		public bool ExecuteRecommendation(RecommendationReceipt receipt) {
			rootScene.IsRecommendationPurchaseInProcess = true;
			SecureLong price = PotionGoldPrice;
			bool lockState = receipt.IsLocked;
			bool bought = BuyPotionForGold();
			if (bought) {
				receipt.SetLockState(false);
				receipt.Remove(RewardType.Gold, price);
				receipt.SetLockState(lockState);
				State = RecommendationState.Executed;
			}
			rootScene.IsRecommendationPurchaseInProcess = false;
			return bought;
		}
		/// <summary>
		/// Called when the player tries to buy potion pack via gold.
		/// </summary>
		/// <returns>True if the potions have been purchased.</returns>
		public bool BuyPotionForGold() {
			// 2 plus 1 bonus gives 3 potions per purchase.
			int boughtPotions = NumberOfBonusPotions + PotionCount;
			if ( rootScene.BuyForGold( PotionGoldPrice, 8, boughtPotions ) ) {
				player.Potions += boughtPotions;
				dirtyFlag = true;
				rootScene.SaveAccountData = true;
				GenerateNewPotion();
				return true;
			}
			return false;
		}
	}
}
