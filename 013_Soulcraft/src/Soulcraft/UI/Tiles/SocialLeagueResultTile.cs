/*
 * Shows yesterday's league result for the own player. AssignReferences binds the layout's
 * controls, hides the info label and looks up the own player's ladder entry by user and character
 * id. Refresh shows the arrow only for a last known rank of 1 and fills in the title and result
 * texts.
 */
#region using

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Social.LadderSystem;
using Soulcraft.UI.Scenes.Tiles;

#endregion

namespace Soulcraft.UI.Tiles
{
	[UICacheAttribute]
	[HideFromEditorAttribute]
	public class SocialLeagueResultTile : BaseTile
	{
		#region Constants and fields

		private Label buttomLabel;

		private Label leaguePositionLabel;
		private Label congratulationLabel;
		private Panel leaguePicture;
		private Panel arrowPicture;

		#endregion

		#region Properties

		public LadderPlayer SocialPlayer { get; set; }

		#endregion

		#region Constructors

		public SocialLeagueResultTile()
			: this(false)
		{
		}

		public SocialLeagueResultTile(bool constructFromContent)
			: base(constructFromContent)
		{
			contentName = "LeagueResultTile";
		}

		#endregion

		#region Methods

		public override void AssignReferences()
		{
			base.AssignReferences();

			// The shared layout's ResultLabel serves as the bottom caption here.
			buttomLabel = GetChild<Label>("ResultLabel", true);
			leaguePositionLabel = GetChild<Label>("PositionLabel", true);
			leaguePositionLabel.Visible = true;
			congratulationLabel = GetChild<Label>("DoneLabel", true);
			congratulationLabel.Visible = true;
			leaguePicture = GetChild<Panel>("LeaguePicture", true);
			arrowPicture = GetChild<Panel>("ArrowPicture", true);
			Label infoLabel = GetChild<Label>("InfoLabel", true);
			infoLabel.Visible = false;

			int characterId = rootScene.LadderContainer.OwnPlayer.CharacterId;
			long userId = rootScene.LadderContainer.OwnPlayer.UserId;
			// SocialPlayer is looked up once here, so a later change of the own player needs a new
			// AssignReferences or a caller setting the property.
			SocialPlayer = rootScene.LadderContainer.GetPlayer(userId, characterId);

			ShowDetailsButton = false;
		}

		public override void Refresh()
		{
			base.Refresh();
			// If the lookup found no player, the arrow keeps whatever visibility it had.
			if (SocialPlayer != null)
			{
				arrowPicture.Visible = SocialPlayer.LastKnownRank == 1;
			}
			titleLabel.Text = Localization.Get("tilehead_league_yesterday");
			buttomLabel.Text = Localization.Get("tilestate_league_final_result");
			leaguePositionLabel.Text = "##X";
			congratulationLabel.Text = "Well_Done!_Loca";
		}

		#endregion
	}
}
