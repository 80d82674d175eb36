using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine.Achievements;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	/// <summary>
	/// Achievement page of the play menu: a hint tile followed by one tile per available
	/// achievement group, with a detail button for the selected group.
	/// </summary>
	[HideFromEditor]
	[UICache]
	public class PlayAchievementPage : BaseSubPage
	{
		public PlayAchievementPage()
			: this(false)
		{
		}

		public PlayAchievementPage(bool constructFromContent)
			: base(constructFromContent)
		{
			contentName = "CardPanel";
			TitleIdentifier = "tab_play4";
		}

		public override void Open()
		{
			base.Open();
			UpdatePageContent();
		}

		public override void UpdatePageContent()
		{
			base.UpdatePageContent();
			// The hint tile is always added first and always becomes the active tile, so the null
			// check below never skips selection here.
			BaseTile firstActiveTile = null;
			TileCache<BaseTile> tiles = new TileCache<BaseTile>();
			// Existing tiles are moved out of the panel into the cache so they are reused instead
			// of rebuilt on every refresh.
			tiles.MoveFromScrollablePanel(cardPanel);
			HintTile hintTile = tiles.Get<HintTile>();
			hintTile.SarielsHintText = Delta.UserInterface.I18n.Localization.Get("tilecontent_sariel_achievement");
			hintTile.ShowDetailsButton = false;
			cardPanel.AddContent(hintTile);
			firstActiveTile = hintTile;

			List<AchievementAPIType> achievements = AchievementManager.GetAvailableAchievementAPITypes();
			foreach (AchievementAPIType type in achievements)
			{
				AchievementTypeTile tile = tiles.Get<AchievementTypeTile>();
				tile.Type = type;
				cardPanel.AddContent(tile);
			}

			if (firstActiveTile != null)
			{
				SetActiveTile(firstActiveTile);
			}
		}

		/// <summary>
		/// Called when the active tile changes. Setup the buttons with the proper actions.
		/// </summary>
		/// <param name="active">New active tile</param>
		/// <param name="wasActive">Old active tile</param>
		/// <param name="changedOnAdding">Indicates whether the method was called on adding a item or triggered by user input</param>
		protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			base.ActiveTileChanged(active, wasActive, changedOnAdding);

			// All four buttons are hidden first so none left over from the previous selection
			// stays visible; only the detail button comes back, and only for an achievement tile.
			buttonBar[0].Visible = false;
			buttonBar[1].Visible = false;
			buttonBar[2].Visible = false;
			buttonBar[3].Visible = false;

			AchievementTypeTile tile = activeTile as AchievementTypeTile;

			if (tile != null)
			{
				rootScene.SetupButton(buttonBar[0], UI.Buttons.ActionButtonState.Detail, 0, true);
			}
		}

		#region Button delegates

		/// <summary>
		/// Executed if the first button was clicked. Invoke the corresponding overlay if neccessary.
		/// </summary>
		protected override void Button1Clicked(BaseControl sender)
		{
			base.Button1Clicked(sender);
			Buttons.ActionButton button = sender as Buttons.ActionButton;

			if (button != null)
			{
				switch (button.ActionState)
				{
					case Buttons.ActionButtonState.Detail:

						// The hint tile can be active too, so the overlay opens only for an
						// achievement tile.
						if (activeTile as AchievementTypeTile != null)
						{
							((activeTile as AchievementTypeTile)).ShowOverlay();
						}

						break;
				}
			}
		}

		#endregion
	}
}
