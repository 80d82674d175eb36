/*
 * Shows the player's current daily league with a picture, title and explanation, plus a countdown
 * to the next reset that UpdateControl keeps current. Refresh reads the own player's ladder
 * position from the scene. LadderY, cast to Ladder, picks the league picture and text, and LadderX
 * is the place within league 0. The details popup is the social league info popup.
 */
#region using

using System;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Social.LadderSystem;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

#endregion

namespace Soulcraft.UI.Tiles
{
	[UICacheAttribute]
	[HideFromEditorAttribute]
	public class SocialLeagueExplanationTile : BaseTile
	{
		private Label timerLabel;
		private Label infoLabel;
		private Panel leaguePicture;
		private Panel arrowPicture;



		#region Constructors

		public SocialLeagueExplanationTile()
			: this(false)
		{
		}

		public SocialLeagueExplanationTile(bool constructFromContent)
			: base(constructFromContent)
		{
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
			detailsPopup = rootScene.GetUIInstance<SocialLeagueInfoPopup>();
		}

		public override void Refresh()
		{
			base.Refresh();

			arrowPicture.Visible = false;
			// The key is built from the raw LadderY, e.g. LadderY 3 gives tilehead_league_name3.
			string leagueName = "tilehead_league_name" + rootScene.LadderContainer.OwnPlayer.LadderY;
			// Position 0,0 gets its own title and the diamond picture; any other position takes
			// the picture from LadderY's Ladder name.
			if ((byte)rootScene.LadderContainer.OwnPlayer.LadderY == 0 && rootScene.LadderContainer.OwnPlayer.LadderX == 0)
			{
				titleLabel.Text = Localization.Get("tilehead_league_daily") + " \n " + Localization.Get("tilehead_league_name_eternal");
				leaguePicture.DefaultMaterial.Name = "SocialLeagueDiamond1";
			}
			else
			{
				titleLabel.Text = Localization.Get("tilehead_league_daily") + " \n " + Localization.Get(leagueName);
				leaguePicture.DefaultMaterial.Name = "SocialLeague" + (Ladder)(byte)rootScene.LadderContainer.OwnPlayer.LadderY;
			}
			
			if ((byte)rootScene.LadderContainer.OwnPlayer.LadderY == 0)
			{
				// League 0 shows the player's place in it as one-based, e.g. LadderX 0 with
				// LadderXCount 5 fills in 1 and 5.
				infoLabel.Text = Localization.Get("tilecontent_league_explanation_diamond", new string[] {(rootScene.LadderContainer.OwnPlayer.LadderX + 1).ToString(), rootScene.LadderContainer.OwnPlayer.LadderXCount.ToString()});
			}
			else if ((byte)rootScene.LadderContainer.OwnPlayer.LadderY == 8)// if its currently the wood league
			{
				infoLabel.Text = Localization.Get("tilecontent_league_explanation_wood");
			}
			else
			{
				// Other leagues name the league at LadderY minus one, clamped at 0 and written as
				// its Ladder name in upper case, e.g. LadderY 4 names league 3.
				byte ownYLadderReward = (byte)MathHelper.Max(0, rootScene.LadderContainer.OwnPlayer.LadderY - 1);
				infoLabel.Text = Localization.Get("tilecontent_league_explanation") + " " + ((Ladder)ownYLadderReward).ToString().ToUpper() + " " + Localization.Get("tab_league");
			}
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();
			timerLabel.Text = rootScene.GetNextResetTimeDisplayValue();
		}

		protected override void OnOpenDetailsPopup(BaseElement sender)
		{
			base.OnOpenDetailsPopup(sender);
		}

	}
}

	#endregion
