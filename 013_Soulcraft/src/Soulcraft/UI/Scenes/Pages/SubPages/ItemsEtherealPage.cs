/*
 * Builds and drives the sub-page for the ethereal special items. On each Open the card panel is
 * refilled with these tiles, in order: an equipped-items tile (only once the menu tutorial is
 * finished), a hint tile, then four gold-member-only tiles for the sword, amulet, boots and armor.
 * The sword tile is then selected. ActiveTileChanged configures both buttons for the selected
 * tile, and Button1Clicked acts on the state it left in the first button, so selection must run
 * before a click is handled.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	using System;
	using Delta.UserInterface.Controls;
	using Delta.UserInterface.I18n;
	using Soulcraft.UI.Buttons;
	using Soulcraft.UI.Tiles;
	using Soulcraft.UI.Scenes.Popups.Menu;
	using Soulcraft.UI.Scenes.Tiles;
	using Delta.Utilities.Datatypes.AntiHack;

	[Delta.UserInterface.Base.HideFromEditor]
	[Delta.Utilities.Helpers.Preloading.UICache]
	public class ItemsEtherealPage : BaseSubPage
	{

		#region "Fields"

		/// <summary>
		/// Assigned only when the tutorial is finished, so it keeps null or its earlier tile
		/// otherwise.
		/// </summary>
		private EquippedItemsTile equippedItemsTile;

		#endregion

		#region "Constructors"

		/// <summary>
		/// Define custom parameterless constructor so we can cache the object which has to be constructed without any parameters
		/// </summary>
		public ItemsEtherealPage() : this(false)
		{

		}

		/// <summary>
		/// Construct the <see cref="ItemsEtherealPage"/>
		/// </summary>
		public ItemsEtherealPage(Boolean constructFromContent) : base(constructFromContent)
		{
			this.contentName = "CardPanel";
			this.TitleIdentifier = "tab_equipment8";
			this.equippedItemsTile = null;
		}

		#endregion

		public override void AssignReferences()
		{
			base.AssignReferences();
			// The panel is guarded because base.AssignReferences may leave it unassigned.
			if (this.cardPanel != null)
			{
				this.cardPanel.UseOverscrolling = false;
				// Selection is not taken from whichever tile was added last; UpdatePageContent
				// chooses the active tile explicitly through SetActiveTile.
				this.cardPanel.AutoSelectNewElement = false;
			}
		}

		public override void Open()
		{
			base.Open();
			this.UpdatePageContent();
		}

		public override void UpdatePageContent()
		{
			base.UpdatePageContent();
			var helper = new TileCache<BaseTile>();
			// Existing tiles are moved out of the panel into the cache so that each Get below can
			// hand one back while the panel is refilled in display order.
			helper.MoveFromScrollablePanel(this.cardPanel);
			BaseTile activeEtherealTile = null;

			// The equipped-items tile is refreshed before it is added, so it shows the current
			// equipment after each rebuild.
			if (this.rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.Finished)
			{
				this.equippedItemsTile = helper.Get<EquippedItemsTile>();
				this.equippedItemsTile.Refresh();
				this.cardPanel.AddContent(this.equippedItemsTile);
			}
			var hintTile = helper.Get<HintTile>();
			hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_equipment_ethereal");
			hintTile.SarielsPopupHeaderText = Localization.Get("popuphead_equipment_ethereal");
			hintTile.SarielsPopupLongText = Localization.Get("popuptext_equipment_ethereal");
			this.cardPanel.AddContent(hintTile);

			var tile = helper.Get<ItemTile>();
			tile.GoldMemberOnly = true;
			tile.Item = new Equipment.SpecialItems.SwordOfSouls();
			this.cardPanel.AddContent(tile);
			// The sword tile is remembered so it becomes the selected tile once all tiles are
			// added.
			activeEtherealTile = tile;

			tile = helper.Get<ItemTile>();
			tile.GoldMemberOnly = true;
			tile.Item = new Equipment.SpecialItems.EtherealAmulet();
			this.cardPanel.AddContent(tile);

			tile = helper.Get<ItemTile>();
			tile.GoldMemberOnly = true;
			tile.Item = new Equipment.SpecialItems.EtherealBoots();
			this.cardPanel.AddContent(tile);

			tile = helper.Get<ItemTile>();
			tile.GoldMemberOnly = true;
			tile.Item = new Equipment.SpecialItems.EtherealArmor();
			this.cardPanel.AddContent(tile);

			if (activeEtherealTile != null)
			{
				this.SetActiveTile(activeEtherealTile);
			}
		}

		protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			base.ActiveTileChanged(active, wasActive, changedOnAdding);
			var itemTile = active as ItemTile;
			// The second button starts hidden and is only shown, as Preview, for an
			// EtherealWeapon.
			this.buttonBar[1].Visible = false;
			if (itemTile != null && itemTile.Item != null)
			{
				var etherealItem = itemTile.Item as Equipment.SpecialItems.EtherealItem;
				var etherealWeapon = itemTile.Item as Equipment.SpecialItems.EtherealWeapon;
				bool isOwned = false;
				bool isCurrentlyEquipped = false;
				SecureLong itemPrice = 0;

				if (etherealItem != null)
				{
					isOwned = etherealItem.IsOwned;
					isCurrentlyEquipped = etherealItem.IsCurrentlyEquipped;
					itemPrice = etherealItem.GoldPrice;
					this.buttonBar[1].Visible = false;
				}
				else if (etherealWeapon != null)
				{
					isOwned = etherealWeapon.IsOwned;
					isCurrentlyEquipped = etherealWeapon.IsCurrentlyEquipped;
					itemPrice = etherealWeapon.GoldPrice;
					this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Preview, 0, false);
				}

				// An equipped item gets no first button, and the method returns before any buy or
				// equip setup.
				if (isCurrentlyEquipped)
				{
					this.buttonBar[0].Visible = false;
					return;
				}

				if (isOwned)
				{
					this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Equip, 0, false);
				}
				else if (this.rootScene.AccountData.Premium || !itemTile.GoldMemberOnly)
				{
					this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, itemPrice, true);
				}
				else
				{
					this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Goldmember, 0, false);
				}
			}
		}

		protected override void Button1Clicked(BaseControl sender)
		{
			base.Button1Clicked(sender);
			var itemTile = this.activeTile as ItemTile;
			if (itemTile != null)
			{
				var etherealItem = itemTile.Item as Equipment.SpecialItems.EtherealItem;
				var etherealWeapon = itemTile.Item as Equipment.SpecialItems.EtherealWeapon;

				if (etherealItem != null || etherealWeapon != null)
				{
					// The branch follows the state ActiveTileChanged gave the first button, not
					// the item itself.
					switch (this.buttonBar[0].ActionState)
					{
						case ActionButtonState.Gold:
							int id = -1;
							if (etherealItem != null)
							{
								id = etherealItem.Id;
							}
							else if (etherealWeapon != null)
							{
								id = etherealWeapon.Id;
							}

							// Id stays -1 unless one of the two casts succeeded, so no purchase is
							// attempted without an id.
							if (id >= 0)
							{
								itemTile.BuyForGold(true, 14, id);
								this.RefreshAllTiles();
								// Tiles are refreshed and the selection is re-applied with no
								// previous tile, so the button changes from Gold to Equip once the
								// item is owned.
								this.ActiveTileChanged(this.activeTile, null, false);
							}
							break;
						case ActionButtonState.Equip:
							itemTile.Equip();
							// Re-applying the selection hides the first button now that the item
							// is equipped.
							this.ActiveTileChanged(this.activeTile, null, false);
							break;
						case ActionButtonState.Goldmember:
							GoldMemberInfoPopup popup = this.rootScene.GetUIInstance<GoldMemberInfoPopup>();
							popup.StartPlayingWhenClosed = false;
							this.rootScene.OpenPopupScene(popup);
							break;
					}
				}
			}
		}

		protected override void Button2Clicked(BaseControl sender)
		{
			base.Button2Clicked(sender);
			var itemTile = this.activeTile as ItemTile;
			if (itemTile != null)
			{
				// A preview only runs when the active item is a SwordOfSouls.
				var etherealWeapon = itemTile.Item as Equipment.SpecialItems.SwordOfSouls;

				if (etherealWeapon != null)
				{
					((ItemTile)this.activeTile).ShowPreview();
				}
			}
		}
	}
}
