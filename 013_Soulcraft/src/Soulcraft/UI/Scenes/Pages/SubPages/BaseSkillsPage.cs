/*
 * Lists the skills of one equipment slot as tiles and lets the player equip, buy or claim the
 * selected one. Subclasses set SkillType and the localization keys of the hint; opening the page
 * rebuilds the tiles, selects the first skill tile and, once the card animation ends, scrolls to
 * it. Each change of the active tile recomputes the first button from the skill's ownership, equip
 * state and required level, and a click acts on that state before all tiles are refreshed.
 */
using Soulcraft.Skills;
using Soulcraft.UI.Tiles;
using System;
using System.Linq;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Equipment;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Entities.Units.Player;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	public abstract class BaseSkillsPage : BaseSubPage
	{
		protected string sarielsHintTextLoca;
		protected string sarielsPopupHeaderTextLoca;
		protected string sarielsPopupLongTextLoca;
		/// <summary>
		/// Slot whose skills are listed; Invalid, the default, adds no skill tiles and no combo
		/// tile.
		/// </summary>
		protected EquipmentType SkillType;

		private ActiveSkill previouslySelectedSkill;
		/// <summary>
		/// Set to the first skill tile built by UpdateSkillItems and cleared once the card
		/// animation has scrolled to it.
		/// </summary>
		private BaseTile firstTileToBeSelected;

		public BaseSkillsPage() : this(false)
		{
		}

		public BaseSkillsPage(bool constructFromContent) : base(constructFromContent)
		{
			SkillType = EquipmentType.Invalid;
			sarielsHintTextLoca = "";
			sarielsPopupHeaderTextLoca = "";
			sarielsPopupLongTextLoca = "";

			previouslySelectedSkill = null;
		}

		public override void Open()
		{
			base.Open();

			rootScene.SetupButton(buttonBar[1], ActionButtonState.Detail, (SecureLong) 0L, false);
			// The detail button is set up but stays hidden until a skill tile becomes active.
			buttonBar[1].Visible = false;

			UpdatePageContent();
		}

		public override void Close()
		{
			base.Close();

			if (activeTile is SkillTile)
			{
				// Remembers the skill of the tile that was active when the page closed.
				previouslySelectedSkill = ((SkillTile) activeTile).ActiveSkill;
			}
		}

		public override void UpdatePageContent()
		{
			base.UpdatePageContent();

			UpdateSkillItems();
		}

		protected virtual void UpdateSkillItems()
		{
			firstTileToBeSelected = null;

			// The tiles already in the panel are moved into the cache, and the tiles added below
			// are taken from it by type.
			TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
			tileCache.MoveFromScrollablePanel(cardPanel);

			// The equipped-skills tile, highlighting this page's slot, is shown only at this
			// tutorial step.
			if (rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.MenuArmorAmulett_SelectShockSkill)
			{
				EquippedSkillsTile equippedSkillsTile = tileCache.Get<EquippedSkillsTile>();
				equippedSkillsTile.HightlightedEquipmentType = SkillType;
				equippedSkillsTile.Refresh();
				cardPanel.AddContent(equippedSkillsTile);
			}

			HintTile hintTile = tileCache.Get<HintTile>();
			hintTile.SarielsHintText = Localization.Get(sarielsHintTextLoca);
			hintTile.SarielsPopupHeaderText = Localization.Get(sarielsPopupHeaderTextLoca);
			hintTile.SarielsPopupLongText = Localization.Get(sarielsPopupLongTextLoca);

			cardPanel.AddContent(hintTile);

			BasePlayer player = Program.RootScene.Player;

			if (SkillType != EquipmentType.Invalid)
			{
				// The skill types come from the player's race, indexed by slot number; each
				// becomes a new instance through its parameterless constructor, so a type that is
				// not an ActiveSkill fails the cast.
				Type[] traitTypes = ItemHelper.GetSkillTypes(player.Race)[(int) SkillType];

				foreach (Type type in traitTypes)
				{
                    SkillTile skillTile = tileCache.Get<SkillTile>();

					if (firstTileToBeSelected == null)
					{
						firstTileToBeSelected = skillTile;
					}

					skillTile.ActiveSkill = (ActiveSkill) Activator.CreateInstance(type);
					cardPanel.AddContent(skillTile);
				}
			}

			if (SkillType == EquipmentType.Weapon)
			{
				ComboSystemTile comboSystemTile = tileCache.Get<ComboSystemTile>();
				cardPanel.AddContent(comboSystemTile);
			}

			// Only a skill tile is selected first; with no skill types the selection is left as it
			// was.
			if (firstTileToBeSelected != null)
			{
				SetActiveTile(firstTileToBeSelected);
			}
		}

		protected override void CardAnimationFinished(CardAnimationState prevState)
		{
			if (firstTileToBeSelected != null)
			{
				ScrollToActiveTile();

				cardPanel.ForcePanelUpdate();
				cardPanel.Update();

				firstTileToBeSelected = null;
			}
		}

		protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			base.ActiveTileChanged(active, wasActive, changedOnAdding);

			if (active is SkillTile)
			{
				SkillTile skillTile = active as SkillTile;
				ActiveSkill skill = skillTile.ActiveSkill;

				bool isSkillOwned = rootScene.Player.OwnedSkillSet.Contains(skill.GetType());
				ActiveSkill equippedSkill = rootScene.Player.SkillSystem.Skills[(int) skill.Type];
				// The skill counts as equipped only when the player's skill in the same slot has
				// exactly the same type.
				bool isSkillEquipped = equippedSkill != null && equippedSkill.GetType() == skill.GetType();

				buttonBar[0].Visible = true;
				buttonBar[1].Visible = true;

				// Equipped hides the action button; owned offers Equip; otherwise the tile turns
				// brown and the skill is free once the player reaches its required level, else it
				// costs its gold price. A level 5 player sees a level 8 skill with a gold button,
				// and with a free button on reaching level 8.
				if (isSkillEquipped)
				{
					buttonBar[0].Visible = false;
					DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen;
				}
				else if (isSkillOwned)
				{
					rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, (SecureLong) 0L, true);
					DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen;
				}
				else
				{
					DefaultMaterial.BlendColor = BaseTile.TileColor_Brown;

					if (rootScene.Player.Level >= skill.RequiredLevel)
					{
						rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, (SecureLong) 0L, true);
					}
					else
					{
						rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, skill.GoldPrice, true);
					}
				}
			}
			else
			{
				// Tiles other than skill tiles show neither button.
				buttonBar[0].Visible = false;
				buttonBar[1].Visible = false;
			}
		}

		public override void RefreshAllTiles()
		{
			base.RefreshAllTiles();

			if (activeTile != null)
			{
				// Rebuilds the buttons for the active tile, since a refresh may follow a change in
				// ownership or equip state.
				ActiveTileChanged(activeTile, null, false);
			}
		}

		protected override void Button1Clicked(BaseControl sender)
		{
			base.Button1Clicked(sender);

			if (activeTile is SkillTile)
			{
				SkillTile skillTile = (SkillTile) activeTile;

				// The action follows the state ActiveTileChanged gave the button; any other state
				// only triggers the refresh below.
				switch (buttonBar[0].ActionState)
				{
					case ActionButtonState.Equip:
						skillTile.EquipSkill();
						break;
					case ActionButtonState.Gold:
						skillTile.BuySkillForGold();
						break;
					case ActionButtonState.Free:
						skillTile.ClaimForFree();
						break;
				}
			}

			RefreshAllTiles();
		}

		protected override void Button2Clicked(BaseControl sender)
		{
			base.Button2Clicked(sender);

			if (activeTile is SkillTile)
			{
				((SkillTile) activeTile).ForceDetailsPopup(this);
				RefreshAllTiles();
			}
		}
	}
}
