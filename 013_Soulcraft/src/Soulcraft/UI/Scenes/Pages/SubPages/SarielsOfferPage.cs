/*
 * Shows Sariel's tile, a hint and, while one is open, the player's current item offer, with gold
 * and soul price buttons for it. UpdatePageContent rebuilds the card panel from reused tiles and
 * makes the offer tile active. ActiveTileChanged then sets the two price buttons from that tile's
 * item, and a successful purchase through either button rebuilds the page.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages;

using Soulcraft.Equipment;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;

/// <summary>
/// The page which shows Sariel's current offer: one item for the slot the player is weakest in,
/// bought for gold or souls.
/// </summary>
[UICache]
public class SarielsOfferPage : BaseSubPage
{
	public SarielsOfferPage() : this(false) { }

	public SarielsOfferPage(bool constructFromContent) : base(constructFromContent)
	{
		this.contentName = "CardPanel";
		this.TitleIdentifier = "tab_sariel1";

		HookManager.RegisterElement(UIElementIdentifier.SarielPage_Offers, this);
	}

	public override void Open()
	{
		base.Open();
		this.UpdatePageContent();
	}

	public override void UpdatePageContent()
	{
		base.UpdatePageContent();

		TileCache<BaseTile> tcache = new TileCache<BaseTile>();
		tcache.MoveFromScrollablePanel(this.cardPanel);

		SarielTile sarielTile = tcache.Get<SarielTile>();
		// The Sariel and hint tiles are set inactive and never passed to SetActiveTile; only the
		// offer tile becomes active.
		sarielTile.Active = false;
		this.cardPanel.AddContent(sarielTile);

		HintTile hintTile = tcache.Get<HintTile>();
		hintTile.Active = false;
		hintTile.ShowDetailsButton = false;
		hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_offer");
		this.cardPanel.AddContent(hintTile);

		// A bought offer stays away until the next offer is made after a game.
		Item offer = this.rootScene.Player.SarielsItemOffer;
		if (offer != null && !this.rootScene.Player.SarielsOfferPurchased)
		{
			ItemTile offerTile = tcache.Get<ItemTile>();
			offerTile.Item = offer;
			this.cardPanel.AddContent(offerTile);
			this.SetActiveTile(offerTile);
		}
	}

	protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
	{
		base.ActiveTileChanged(active, wasActive, changedOnAdding);

		// Both buttons are hidden first, so without an active item tile, as when no offer is
		// shown, the bar shows no price buttons.
		this.buttonBar[0].Visible = false;
		this.buttonBar[1].Visible = false;

		ItemTile itemTile = this.activeTile as ItemTile;
		if (itemTile != null && itemTile.Item != null)
		{
			this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, itemTile.Item.GoldPrice, true);
			this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Souls, itemTile.Item.SoulPrice, true);
		}
	}

	protected override void Button1Clicked(BaseControl sender)
	{
		base.Button1Clicked(sender);

		ItemTile itemTile = this.activeTile as ItemTile;
		// The page is rebuilt only when BuyForGold succeeds, and the offer tile then stays away
		// while SarielsOfferPurchased is true.
		if (itemTile != null && itemTile.BuyForGold(false, 0, 0))
		{
			this.UpdatePageContent();
		}
	}

	protected override void Button2Clicked(BaseControl sender)
	{
		base.Button2Clicked(sender);

		ItemTile itemTile = this.activeTile as ItemTile;
		// Same as the gold button, but paying in souls through BuyForSoul.
		if (itemTile != null && itemTile.BuyForSoul(false, 0, 0))
		{
			this.UpdatePageContent();
		}
	}
}
