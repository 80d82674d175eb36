/*
 * Fills a statistics tile for one ladder player, whose data comes from DisplayCharacter.
 * AssignReferences looks up the named child controls, and Refresh writes the name, levels, picture
 * and fame into them. Rank, win, draw and lose are left hidden.
 */
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Authentication;

using Soulcraft.Skills;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Buttons;
using Soulcraft.Social.LadderSystem;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Skills.Shapes;
using Soulcraft.Helpers;

namespace Soulcraft.UI.Tiles {
	[UICache]
	[HideFromEditor]
	public class CharacterOverviewTile : BaseTile {

		#region GUI

		private Panel playerPicture;
		private Label rankLabel;
		private Label winLabel;
		private Label loseLabel;
		private Label drawLabel;

		private Label fameAmountLabel;
		private Panel fameIcon;
		private Label descriptiveLabelFame;

		private Label playerLevelLabel;
		private Label defLevelLabel;

		#endregion
		#region Data

		/// <summary>
		/// Must be set before Refresh, because Refresh dereferences it without a null check.
		/// </summary>
		public LadderPlayer DisplayCharacter { get; set; }

		private Label hintLabel;

		#endregion
		#region CTOR

		public CharacterOverviewTile() : this( false ) { }

		public CharacterOverviewTile( bool constructFromContent ) : base( constructFromContent ) {
			// Child controls are looked up by name inside this content layout.
			contentName = "PlayerStatisticsTile";
			showDetailsButton = false;
		}
		#endregion

		#region AssignReferences

		public override void AssignReferences() {
			base.AssignReferences();

			playerPicture = GetChild<Panel>( "PlayerPicture", true );

			Panel arrowPicture = GetChild<Panel>("ArrowPicture", true);
			// The arrow is hidden once and never shown again by this class.
			arrowPicture.Visible = false; //never show this for now

			rankLabel = GetChild<Label>( "RankNumber", true );
			winLabel = GetChild<Label>( "WinLabel", true );
			loseLabel = GetChild<Label>( "LooseLabel", true );
			drawLabel = GetChild<Label>( "DrawLabel", true );
			fameAmountLabel = GetChild<Label>( "FameNumber", true );
			fameIcon = GetChild<Panel>( "FameIcon", true );
			descriptiveLabelFame = GetChild<Label>( "FameLabel", true );
			playerLevelLabel = GetChild<Label>( "PlayerLevel", true );
			defLevelLabel = GetChild<Label>( "DefenseLevel", true );
			hintLabel = GetChild<Label>( "HintLabel", true );
		}
		#endregion

		#region Refresh

		public override void Refresh() {
			base.Refresh();
			DefaultMaterial.BlendColor = TileColor_Brown;

			//Title
			Title = DisplayCharacter.PlayerName;
			//Level's
			playerLevelLabel.Text = DisplayCharacter.PlayerLevel.ToString();
			defLevelLabel.Text = DisplayCharacter.DefenseLevel.ToString();
			//Rank
			rankLabel.Visible = false;

			//set image
			if (rootScene.ProfilePictureManager.ProfilePictureAvailable(DisplayCharacter.PictureData)) {
				// A profile picture is used when available. Otherwise a hero face is used as the
				// fallback.
				playerPicture.DefaultMaterial.Name = rootScene.ProfilePictureManager.GetPictureMaterialName(DisplayCharacter.PictureData);
			} else {
				// Builds the name from the SkinId name of Shape, giving "Hero" + name + "Face".
				playerPicture.DefaultMaterial.Name = "Hero" + ((SkinId)DisplayCharacter.Shape).ToString() + "Face";
			}

			//Fame
			fameAmountLabel.Text = ValueHelper.GetValue(DisplayCharacter.Points, 2);
			fameIcon.DefaultMaterial.Name = "MiniFame";
			descriptiveLabelFame.Visible = true;
			descriptiveLabelFame.Text = Localization.Get("tile_fame");

			//win /draw /lose will be hidden
			winLabel.Visible = false;
			// Along with rank, these stay hidden, so only the levels and fame show numbers.
			drawLabel.Visible = false;
			loseLabel.Visible = false;
		}
		#endregion

	}
}
