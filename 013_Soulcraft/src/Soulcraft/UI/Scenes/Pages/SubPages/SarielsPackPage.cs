/*
 * Builds the Sariel packages page as a list of tiles: a Sariel tile, a hint tile and one tile per
 * package that has a price. The page is registered with HookManager when it is constructed. Each
 * Open rebuilds the list. When the active tile changes, the first action button is set to Detail
 * only for a package tile that holds a package. Pressing that button opens the package's details
 * popup.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages;

using System.Collections.Generic;

using Soulcraft.Equipment;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.Entities.Units;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Scenes.Popups;
using Soulcraft.UI.Hooks;

/// <summary>
/// The page which shows the Instant Buy Packages from Sariel.
/// </summary>
[UICache]
public class SarielsPackPage : BaseSubPage
{
	public SarielsPackPage() : this(false) { }

	public SarielsPackPage(bool constructFromContent) : base(constructFromContent)
	{
		this.contentName = "CardPanel";
		this.TitleIdentifier = "tab_sariel2";

		// Makes this page reachable through HookManager under the SarielPage_Packages identifier.
		HookManager.RegisterElement(UIElementIdentifier.SarielPage_Packages, this);
	}

	public override void Open()
	{
		base.Open();
		// Rebuilds the tile list on every open, so prices reflect the player's current state.
		this.UpdatePageContent();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void UpdatePageContent()
	{
		base.UpdatePageContent();

		BaseTile tileToHighlight = null;

		// Tiles are taken from a cache filled from the card panel's current content, so tiles can
		// be reused from one rebuild to the next.
		TileCache<BaseTile> tcache = new TileCache<BaseTile>();
		tcache.MoveFromScrollablePanel(this.cardPanel);

		SarielTile sarielTile = tcache.Get<SarielTile>();
		// These two tiles are added but not marked active.
		sarielTile.Active = false;
		this.cardPanel.AddContent(sarielTile);

		HintTile hintTile = tcache.Get<HintTile>();
		hintTile.Active = false;
		hintTile.ShowDetailsButton = false;

		hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_suggestion");

		this.cardPanel.AddContent(hintTile);

		List<EquipmentPackage> packages = new List<EquipmentPackage>();
		// One package is built for each suggestion level from the current player, in the order
		// Basic, Advanced, Premium, which is also the tile order.
		packages.Add(new EquipmentPackage(this.rootScene.Player, SuggestionType.Basic));
		packages.Add(new EquipmentPackage(this.rootScene.Player, SuggestionType.Advanced));
		packages.Add(new EquipmentPackage(this.rootScene.Player, SuggestionType.Premium));

		foreach (EquipmentPackage package in packages)
		{
			// A package whose price is zero or less gets no tile; for example, if only Basic and
			// Premium have a price, just two package tiles follow the hint tile.
			if (package.PackagePrice > 0)
			{
				PackageTile packageTile = tcache.Get<PackageTile>();
				packageTile.Package = package;
				this.cardPanel.AddContent(packageTile);
			}
		}

		if (tileToHighlight != null)
		{
			this.SetActiveTile(tileToHighlight);
		}
	}

	protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
	{
		base.ActiveTileChanged(active, wasActive, changedOnAdding);

		// The button is hidden first, so it stays hidden for the Sariel tile, the hint tile and
		// any package tile without a package.
		this.buttonBar[0].Visible = false;

		if (this.activeTile is PackageTile && (this.activeTile as PackageTile).Package != null)
		{
			this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Detail, 0);
		}
	}

	protected override void Button1Clicked(BaseControl sender)
	{
		base.Button1Clicked(sender);

		// For any tile other than a package tile, the press does nothing beyond the base handling.
		PackageTile packageTile = this.activeTile as PackageTile;

		if (packageTile != null)
		{
			packageTile.ForceDetailsPopup(this);
		}
	}
}
