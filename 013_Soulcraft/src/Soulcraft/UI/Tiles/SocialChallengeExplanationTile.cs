/*
 * Shows the explanation tile for the social survival challenge, built from the league result
 * layout. AssignReferences binds the child controls, InitializeCustomElements picks the hint
 * popup, Refresh fills the fixed texts and picture, and UpdateControl keeps the reset countdown
 * current. Opening the details fills the popup, including a clone of this tile, before the base
 * class handles it.
 */
#region using

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

#endregion

namespace Soulcraft.UI.Tiles
{
	[HideFromEditorAttribute]
	[UICache]
	internal class SocialChallengeExplanationTile : BaseTile
	{
		private Label timerLabel;
		private Label infoLabel;
		private Panel leaguePicture;
		private Panel arrowPicture;



		#region Constructors

		public SocialChallengeExplanationTile()
			: this(false)
		{
		}

		public SocialChallengeExplanationTile(bool constructFromContent)
			: base(constructFromContent)
		{
			// Reuses the league result layout; its ResultLabel serves as the countdown here.
			contentName = "LeagueResultTile";
		}

		#endregion



		#region Methods

		public override void AssignReferences()
		{
			base.AssignReferences();
			timerLabel = GetChild<Label>("ResultLabel", true);
			infoLabel = GetChild<Label>("InfoLabel", true);
			leaguePicture = GetChild<Panel>("LeaguePicture", true);
			arrowPicture = GetChild<Panel>("ArrowPicture", true);
			titleLabel.FontSize = 26;
		}

		public override void InitializeCustomElements()
		{
			base.InitializeCustomElements();
			detailsPopup = rootScene.GetUIInstance<SarielsHintPopup>();
		}

		public override void Refresh()
		{
			base.Refresh();

			// The layout's arrow is not used by this tile.
			arrowPicture.Visible = false;


			titleLabel.Text = Localization.Get("tilehead_social_survival");
			infoLabel.Text = Localization.Get("tilecontent_social_survival");
			leaguePicture.DefaultMaterial.Name = "SurviveModeVariation";
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();
			timerLabel.Text = rootScene.GetNextResetTimeDisplayValue();
		}

		protected override void OnOpenDetailsPopup(BaseElement sender)
		{

			SarielsHintPopup popup = detailsPopup as SarielsHintPopup;
			popup.HeaderText = Title;
			popup.DetailText = Localization.Get("popuptext_social_survival"); 
			// The popup shows a clone of this tile with its details button hidden.
			popup.LeftCard = rootScene.GetClonedTile<SocialChallengeExplanationTile>();
			popup.LeftCard.ShowDetailsButton = false;

			// The popup fields are set before the base call, so they are already filled when the
			// base handling runs.
			base.OnOpenDetailsPopup(sender);
		}

	}
}

	#endregion
