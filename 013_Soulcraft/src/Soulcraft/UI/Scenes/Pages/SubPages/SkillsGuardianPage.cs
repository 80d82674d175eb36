/*
 * Shows the guardian shop page: a hint tile, then fire, light and nature guardian tiles, with an
 * equipped-skills tile first when the tutorial is at the armor and amulet step. The list is built
 * only when the card panel is empty; otherwise the existing tiles are refreshed and the first
 * guardian is selected. UpdateLanguage clears the panel, so the next update rebuilds it with the
 * new language. Selecting a guardian sets the first button by its state, and pressing the button
 * equips or buys according to that state.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages;


using Soulcraft.Equipment;
using Soulcraft.UI.Tiles;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups;

using Soulcraft.UI.Scenes.Tiles;

using Soulcraft.Entities.Units.Player;
using Soulcraft.Entities.Units;

/// <summary>
/// The page for guardians.
/// </summary>
[HideFromEditor]
[UICache]
public class SkillsGuardianPage : BaseSubPage
{
	public SkillsGuardianPage() : this(false) { }

	public SkillsGuardianPage(bool constructFromContent) : base(constructFromContent)
	{
		this.contentName = "CardPanel";
		this.TitleIdentifier = "tab_guardians";
	}

	public override void Open()
	{
		base.Open();
		this.UpdatePageContent();
	}

	public override void UpdatePageContent()
	{
		base.UpdatePageContent();

		// Existing tiles are kept: they are refreshed rather than recreated, and the first
		// guardian tile is made active if there is one.
		if (this.cardPanel.GetContent<BaseTile>().Count > 0)
		{
			this.RefreshAllTiles();
			var guardianTiles = this.cardPanel.GetContent<GuardianTile>();

			if (guardianTiles.Count > 0)
			{
				this.SetActiveTile(guardianTiles[0]);
			}
		}
		else
		{
			TileCache<BaseTile> tcache = new TileCache<BaseTile>();
			tcache.MoveFromScrollablePanel(this.cardPanel);

			// The equipped-skills tile appears only during this tutorial step and is placed before
			// the hint tile.
			if (this.rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.MenuArmorAmulett)
			{
				EquippedSkillsTile equippedSkillsTile = tcache.Get<EquippedSkillsTile>();
				// The tile is set to EquipmentType.Invalid and refreshed before it is added to the
				// panel.
				equippedSkillsTile.HightlightedEquipmentType = EquipmentType.Invalid;
				equippedSkillsTile.Refresh();
				this.cardPanel.AddContent(equippedSkillsTile);
			}

			BaseTile tileToHighlight = null;

			HintTile hintTile = tcache.Get<HintTile>();

			hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_guardians");
			hintTile.SarielsPopupHeaderText = Localization.Get("popuphead_guardians");
			hintTile.SarielsPopupLongText = Localization.Get("popuptext_guardians");

			this.cardPanel.AddContent(hintTile);

			BasePlayer player = this.rootScene.Player;
			// Without a player no guardian tiles are made, so the page shows only the hint tile
			// (and the skills tile, if present), and nothing is selected.
			if (player != null)
			{
				GuardianTile guardian_0 = tcache.Get<GuardianTile>();
				guardian_0.Spirit = new Guardian.FireGuardian(player);

				this.cardPanel.AddContent(guardian_0);
				// The fire guardian, the first one added, becomes the selected tile.
				tileToHighlight = guardian_0;

				GuardianTile guardian_1 = tcache.Get<GuardianTile>();
				guardian_1.Spirit = new Guardian.LightGuardian(player);
				// Only the light guardian is flagged as on sale.
				guardian_1.IsOnSale = true;

				this.cardPanel.AddContent(guardian_1);

				GuardianTile guardian_2 = tcache.Get<GuardianTile>();
				guardian_2.Spirit = new Guardian.NatureGuardian(player);

				this.cardPanel.AddContent(guardian_2);
			}

			if (tileToHighlight != null)
			{
				this.SetActiveTile(tileToHighlight);
			}
		}
	}

	protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
	{
		base.ActiveTileChanged(active, wasActive, changedOnAdding);

		// Only guardian tiles change the button; after selecting any other tile, the button keeps
		// its last setup.
		if (active is GuardianTile)
		{
			GuardianTile guardian = active as GuardianTile;

			// Is equipped?
			if (guardian.Spirit.IsEquipped)
			{
				this.buttonBar[0].Visible = false;

				// Not equipped yet
			}
			else if (guardian.Spirit.IsOwned)
			{
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Equip, 0);

				// Not owned yet
			}
			else
			{
				// A guardian that is not owned shows a gold button with its GoldPrice.
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, guardian.Spirit.GoldPrice);
			}
		}
	}

	public override void UpdateLanguage()
	{
		base.UpdateLanguage();

		// Clearing the tiles forces the next UpdatePageContent into the rebuild branch, so the
		// hint texts are fetched again in the new language.
		this.cardPanel.RemoveAllContent();
	}

	protected override void Button1Clicked(BaseControl sender)
	{
		base.Button1Clicked(sender);

		GuardianTile guardian = this.activeTile as GuardianTile;

		if (guardian != null)
		{
			// Dispatches on the state that ActiveTileChanged gave the button; any other state does
			// nothing here, but the tiles are still refreshed.
			switch (this.buttonBar[0].ActionState)
			{
				case ActionButtonState.Equip: guardian.Equip(); break;
				case ActionButtonState.Gold: guardian.BuyForGold(); break;
			}

			// After an equip or a purchase, all tiles are refreshed so their shown state matches
			// the change.
			this.RefreshAllTiles();
		}
	}
}
