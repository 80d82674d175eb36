/*
 * Shows a skin preview for a ladder player, with a single info tile about that player. Open
 * refreshes the page content, which reads SocialPlayer and Rank, so both need setting beforehand.
 * The card panel is locked against scrolling. A mouse or touch release inside a central click area
 * while the model plays its idle animation blends into a special idle animation.
 */
using System;

using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.Rendering.Basics;
using Delta.Rendering.Models;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Social;
using Soulcraft.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Popups;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Soulcraft.Entities.Units.Skins;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class SocialPlayerSkinPreviewPopup : MeshPreviewPopup
	{
		/// <summary>
		/// Ladder player the tile describes; its UserId is compared with the viewer's own ladder
		/// entry to choose the tile type.
		/// </summary>
		public Social.LadderSystem.LadderPlayer SocialPlayer
		{
			get;
			set;
		}

		public int Rank
		{
			get;
			set;
		}

        #region Attributes

        /// <summary>
        /// Covers 0.25 to 0.75 horizontally and 0.125 to 0.625 vertically, in the same coordinates
        /// as the mouse and touch positions it is tested against.
        /// </summary>
        private Rectangle			animationClickArea; // for mesh preview popup full control

		#endregion

		#region Construction and destruction

		public SocialPlayerSkinPreviewPopup()
			: this(false)
		{
		}

		public SocialPlayerSkinPreviewPopup(bool constructFromContent)
			: base(constructFromContent, ButtonFlags.Right)
		{
			contentName = "GoldSkinDetails";

			animationClickArea = new Rectangle() { Left = 0.25f, Width = 0.50f, Top = 0.125f, Height = 0.50f };
		}

		#endregion

		#region Methods

		public override void AssignReferences()
		{
			base.AssignReferences();

			// disable scrolling
			cardPanel = GetChild<ScrollablePanel>( "ScrollablePanel", true );
			if (cardPanel != null)
			{
				cardPanel.UseOverscrolling = false;
				cardPanel.LockScrolling = true;
			}

			// set the defaults for this popup
			if (buttonBar[(int)ButtonE.Right1] != null)
			{
				buttonBar[(int)ButtonE.Right1].ActionState = ActionButtonState.Back;
			}
		}

		public override void Open()
		{
			base.Open();

			UpdatePageContent();
		}

		public override void OnBack( BaseControl sender )
		{
			base.OnBack(sender);

            // After the base back handling, the pressed button is hidden.
            if (sender != null)
            {
                sender.Visible = false;
            }
		}

		protected override void UpdateControl()
		{
			// get information if there was a touch click
			bool touchButtonPressed = false;
			// A touch counts only when it is released inside the click area; one match is enough.
			foreach (TouchData currentButton in Input.Touch.ActiveButtons)
			{
				if (currentButton.InputState == InputState.Released && animationClickArea.Intersects(currentButton.Position))
				{
					touchButtonPressed = true;
					break;
				}
			}

			// only start the special animation from the idle animation
			if (previewModel.CurrentAnimationName.Equals("MenuIdle"))
			{
				// get current action
				if ((Input.Mouse.GetState(MouseButton.MouseLeft) == InputState.Released && animationClickArea.Intersects(Input.Mouse.Position)) || touchButtonPressed)
				{
					// Starting the blend only from MenuIdle means presses during the special
					// animation are ignored.
					previewModel.BlendAnimation( "MenuIdleSpecial", true );
				}
			}

			base.UpdateControl();
		}

		protected override void UpdatePageContent()
		{
			base.UpdatePageContent();

			// update content
			TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
			tileCache.MoveFromScrollablePanel(cardPanel);

			// Only player skins get a tile; for other skin types the panel is left empty once its
			// tiles have gone to the cache.
			if (PreviewSkin.BaseType == BaseSkin.SkinType.Player)
			{
				// check if this is the own player
				if (rootScene.LadderContainer.OwnPlayer.UserId == SocialPlayer.UserId)
				{
                    SocialPlayerTile ownPlayerTile = tileCache.Get<SocialPlayerTile>();
                    ownPlayerTile.Rank = Rank;
                    ownPlayerTile.ShowPlayerLevel = true;
					ownPlayerTile.Refresh();
					cardPanel.AddContent(ownPlayerTile);
					// Returning here keeps the viewer's own entry from also getting an enemy tile.
					return;
				}

				SocialLeagueEnemyTile enemyTile = tileCache.Get<SocialLeagueEnemyTile>();
                enemyTile.SocialPlayer = SocialPlayer;
                enemyTile.Rank = Rank;
                enemyTile.ShowPlayerLevel = true;
				enemyTile.Refresh();
				cardPanel.AddContent(enemyTile);
			}
		}
        #endregion
    }
}
