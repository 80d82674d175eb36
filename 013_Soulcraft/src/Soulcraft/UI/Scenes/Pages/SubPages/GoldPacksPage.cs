namespace Soulcraft.UI.Scenes.Pages.SubPages;

using Soulcraft.Billing;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Helpers.Threading;
using Soulcraft.UI.Buttons;

/// <summary>
/// The page with the gold packs for real money. Buying and the purchase checks reach it as
/// commands (from the tiles and from the purchase service's thread), which it hands on to the buy
/// gold popup on the next update.
/// </summary>
[HideFromEditor]
[UICache]
public class GoldPacksPage : BaseSubPage
{
	private CommandQueue<GoldPacksMessage> commandQueue;

	public GoldPacksPage() : this(false) { }

	public GoldPacksPage(bool constructFromContent) : base(constructFromContent)
	{
		this.contentName = "CardPanel";
		this.TitleIdentifier = "tab_gold1";

		this.commandQueue = new CommandQueue<GoldPacksMessage>(this.HandleCommand);
	}

	/// <summary>
	/// Queues a command; it is handled on the next update. Safe from any thread.
	/// </summary>
	public void AddCommand(Command<GoldPacksMessage> cmd)
	{
		this.commandQueue.Enqueue(cmd);
	}

	/// <summary>
	/// Buys the gold pack of the tile.
	/// </summary>
	public void Buy(GoldTile tile)
	{
		if (tile != null && tile.GoldPackage != null)
		{
			tile.BuyGold();
		}
	}

	public override void Open()
	{
		base.Open();
		this.UpdatePageContent();

		// Purchases paid but not yet booked are looked for each time the page opens.
		if (this.rootScene.PurchaseService != null)
		{
			this.rootScene.PurchaseService.AddCommand(new CommandOne<PurchaseCommands, bool>(PurchaseCommands.CheckPurchases, true));
		}

		if (this.rootScene.Authenticator.LoginData.PaidGoldAvailable)
		{
			this.AddCommand(new Command<GoldPacksMessage>(GoldPacksMessage.PaidGoldAvailable));
		}
	}

	public override void UpdatePageContent()
	{
		base.UpdatePageContent();

		TileCache<BaseTile> tcache = new TileCache<BaseTile>();
		tcache.MoveFromScrollablePanel(this.cardPanel);

		foreach (int index in SoulcraftGoldPackageManager.UsedNormalProductIndices)
		{
			GoldTile goldTile = tcache.Get<GoldTile>();
			goldTile.GoldPackage = SoulcraftGoldPackageManager.ProductByIndex(index);
			this.cardPanel.AddContent(goldTile);
		}
	}

	protected override void UpdateControl()
	{
		base.UpdateControl();

		this.commandQueue.ProcessCommands();
	}

	protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
	{
		base.ActiveTileChanged(active, wasActive, changedOnAdding);

		this.buttonBar[0].Visible = false;

		GoldTile goldTile = this.activeTile as GoldTile;
		if (goldTile != null && goldTile.GoldPackage != null)
		{
			this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Dollar, 0, true, goldTile.GoldPackage.LocalizedPrice);
		}
	}

	protected override void Button1Clicked(BaseControl sender)
	{
		base.Button1Clicked(sender);

		this.Buy(this.activeTile as GoldTile);
	}

	private void HandleCommand(Command<GoldPacksMessage> cmd)
	{
		switch (cmd.Type)
		{
			case GoldPacksMessage.Purchase:
				this.OpenBuyGoldPopup(new CommandOne<GoldPopupMessage, string>(GoldPopupMessage.Purchase, (cmd as CommandOne<GoldPacksMessage, string>).Param1));
				break;

			case GoldPacksMessage.UnconsumedPurchaseAvailable:
				this.OpenBuyGoldPopup(new CommandOne<GoldPopupMessage, bool>(GoldPopupMessage.CheckUnconsumedPurchase, true));
				break;

			case GoldPacksMessage.UnprocessedPurchaseAvailable:
				this.OpenBuyGoldPopup(new Command<GoldPopupMessage>(GoldPopupMessage.CheckUnprocessedPurchase));
				break;

			case GoldPacksMessage.PaidGoldAvailable:
				this.OpenBuyGoldPopup(new CommandOne<GoldPopupMessage, string>(GoldPopupMessage.ClaimPaidGold, this.rootScene.Authenticator.LoginData.PaidGoldPackageId));
				break;

			case GoldPacksMessage.RedeemCode:
				// A gift code is claimed on the server like gold paid elsewhere: the code is the
				// receipt the server checks.
				this.rootScene.Authenticator.LoginData.PaidGoldReceipt = (cmd as CommandOne<GoldPacksMessage, string>).Param1;
				this.rootScene.Authenticator.LoginData.PaidGoldSignature = "";
				this.OpenBuyGoldPopup(new CommandOne<GoldPopupMessage, string>(GoldPopupMessage.ClaimPaidGold, string.Empty));
				break;
		}
	}

	private void OpenBuyGoldPopup(Command<GoldPopupMessage> cmd)
	{
		BuyGoldPopup popup = this.rootScene.GetUIInstance<BuyGoldPopup>();
		popup.ClearCommands();
		popup.StoreCurrentPlayerGold();
		popup.AddCommand(cmd);

		if (this.rootScene.IsAnyPopupOpen())
		{
			this.rootScene.ClosePopupScene();
		}
		this.rootScene.OpenPopupScene(popup);
	}
}
