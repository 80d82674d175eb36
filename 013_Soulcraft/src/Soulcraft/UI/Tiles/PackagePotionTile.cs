using Delta.UserInterface.Controls;
using Delta.UserInterface.Base;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Menu;
using Color = Delta.Utilities.Datatypes.Color;
using Soulcraft.UI.Scenes.Tiles;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Helpers.Recommendations;

namespace Soulcraft.UI.Tiles {
	/// <summary>
	/// A tile to show a Ultimate Package Tile Potion.
	/// </summary>
	[HideFromEditor]
	[UICache]
	public class PackagePotionTile : PriceTile {
		#region Variables
		private Label potionLabel;
		private Label potionMaxLabel;
		#endregion
		/// <summary>
		/// An integer that shows the amount of the potion.
		/// </summary>
		public int PotionAmount { get; set; }
		/// <summary>
		/// The package's popup.
		/// </summary>
		public PackageSuggestionPopup PackagePopup { get; set; }
		/// <summary>
		/// How far Sariel's recommendation to buy the potions has come.
		/// </summary>
		public RecommendationState State { get; private set; }
		/// <summary>
		/// What the potions are paid with, gold or souls.
		/// </summary>
		public RewardType ResourceNeeded { get; set; }
		/// <summary>
		/// Creates a new PackagePotionTile.
		/// </summary>
		public PackagePotionTile() : this( false ) { }
		/// <summary>
		/// Creates a new PackagePotionTile.
		/// </summary>
		/// <param name="constructFromContent">Indicates whether the object shall be build by content.</param>
		public PackagePotionTile(bool constructFromContent) : base(constructFromContent) {
			contentName = "PotionTile";
		}
		public override void AssignReferences() {
			base.AssignReferences();
			potionLabel = GetChild<Label>("PotionCount", true);
			potionMaxLabel = GetChild<Label>("PotionCountMax", true);
		}
		public override void InitializeCustomElements() {
			base.InitializeCustomElements();
			detailsPopup = Program.RootScene.GetUIInstance<PotionDetailPopup>();
		}
		protected override void OnOpenDetailsPopup(BaseElement sender) {
			// The clone gets Refresh called so its labels show the amount before it becomes the
			// popup card.
			PackagePotionTile tile = Program.RootScene.GetClonedTile<PackagePotionTile>();
			tile.PotionAmount = PotionAmount;
			tile.PackagePopup = PackagePopup;
			tile.Refresh();
			// Closes whatever popup is open first, such as the package popup, before the potion
			// detail popup opens.
			rootScene.ClosePopupScene();
			(detailsPopup as PotionDetailPopup).LeftCard = tile;
			base.OnOpenDetailsPopup(sender);
		}
		public bool IsBuyingPossible(SecureLong resourceAmount, bool updateState) {
			bool result = resourceAmount >= (ResourceNeeded == RewardType.Soul ? SoulPrice : GoldPrice);
			// An executed recommendation keeps its state.
			if (updateState && State != RecommendationState.Executed)
				State = result ? RecommendationState.Possible : RecommendationState.Impossible;
			return result;
		}
		/// <summary>
		/// Buys the potions with the resource the recommendation names and books the price on
		/// the receipt.
		/// </summary>
		public bool ExecuteRecommendation(RecommendationReceipt receipt) {
			rootScene.IsRecommendationPurchaseInProcess = true;
			bool lockState = receipt.IsLocked;
			bool bought = ResourceNeeded == RewardType.Soul ?
				rootScene.BuyForSoul(SoulPrice, 8, PotionAmount) :
				rootScene.BuyForGold(GoldPrice, 8, PotionAmount);
			if (bought) {
				player.Potions += PotionAmount;
				rootScene.SaveAccountData = true;
				receipt.SetLockState(false);
				receipt.Remove(ResourceNeeded, ResourceNeeded == RewardType.Soul ? SoulPrice : GoldPrice);
				receipt.SetLockState(lockState);
				State = RecommendationState.Executed;
			}
			rootScene.IsRecommendationPurchaseInProcess = false;
			return bought;
		}
		public override void Refresh() {
			base.Refresh();
			// The count label is cleared and only the package amount is shown in green, for
			// example "5" instead of "3/10".
			potionLabel.Text = "";
			potionMaxLabel.Text = PotionAmount.ToString();
			potionMaxLabel.FontColor = Color.Green;
			// A potion inside a package has no price of its own, so the whole footer is hidden.
			SetFooterInvisible();
		}
	}
}
