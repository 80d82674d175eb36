/*
 * Shows skins as tiles in the card panel and turns the first button into a buy, equip or
 * gold-membership action for the selected skin. Opening rebuilds the content through
 * UpdateItemTiles, which subclasses supply, and each click on the first button rebuilds it again
 * after acting.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	public abstract class BaseSkinPage : BaseSubPage
	{
		public BaseSkinPage() : this(false)
		{
		}

		public BaseSkinPage(bool constructFromContent) : base(constructFromContent)
		{
			contentName = "CardPanel";
		}

		public override void Open()
		{
			base.Open();

			UpdatePageContent();
		}

		protected virtual void UpdateItemTiles()
		{
		}

		public override void UpdatePageContent()
		{
			base.UpdatePageContent();

			UpdateItemTiles();
		}

		protected override void Button1Clicked(BaseControl sender)
		{
			base.Button1Clicked(sender);

			if (activeTile is SkinTile)
			{
				SkinTile skinTile = (SkinTile) activeTile;

				switch (buttonBar[0].ActionState)
				{
					case ActionButtonState.Equip:
						skinTile.Equip();
						break;

					case ActionButtonState.Goldmember:
                        // Goldmember opens the membership popup with a refreshed, inactive copy of
                        // the membership tile; if no popup instance is returned, nothing opens.
                        GoldMemberInfoPopup goldMemberInfoPopup = rootScene.GetUIInstance<GoldMemberInfoPopup>();
                        if (goldMemberInfoPopup != null)
                        {
                            goldMemberInfoPopup.StartPlayingWhenClosed = false;
                            GoldMemberTile goldMemberTile = rootScene.GetClonedTile<GoldMemberTile>();
                            goldMemberTile.Refresh();
                            goldMemberTile.Active = false;
                            goldMemberInfoPopup.LeftCard = goldMemberTile;
                            rootScene.OpenPopupScene(goldMemberInfoPopup);
                        }
                        break;

					case ActionButtonState.Gold:
						skinTile.Buy();
						break;
				}
			}

			// Runs on every click, whatever the active tile is.
			UpdatePageContent();
		}

		public override void RefreshAllTiles()
		{
			base.RefreshAllTiles();

			if (activeTile != null)
			{
				ActiveTileChanged(activeTile, null, false);
			}
		}

		protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			base.ActiveTileChanged(active, wasActive, changedOnAdding);

			if (active is SkinTile)
			{
				BaseSkin skin = ((SkinTile) active).Skin;

				// An unowned, unequipped skin starts as a gold purchase at its price; the checks
				// below then override that in order, so a gold player skin offers membership
				// instead, and a veteran or baby bat skin shows a disabled Equip button.
				if (!skin.IsEquipped && !skin.IsOwned)
				{
					rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, skin.GoldPrice, true);

					if (skin is GoldPlayerSkin)
					{
						rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember, (SecureLong) 0L, false);

					}

					if (skin is VeteranSkin || skin is BabyBatPetSkin)
					{
						rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, (SecureLong) 0L, false);
						buttonBar[0].Enable = false;
					}
				}
				else
				{
					// An owned skin not yet equipped offers Equip; an equipped one hides the
					// button.
					if (skin.IsOwned && !skin.IsEquipped)
					{
						rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, (SecureLong) 0L, false);
					}
					else
					{
						buttonBar[0].Visible = false;
					}
				}

			}
			else
            {
				// Tiles other than skins hide the button.
				buttonBar[0].Visible = false;
			}
		}
	}
}
