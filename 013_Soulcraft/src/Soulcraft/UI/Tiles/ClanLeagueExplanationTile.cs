/*
 * Shows the own clan's league position, or a cheater notice, depending on Layout. Refresh picks
 * the texts and picture. Opening details puts a refreshed clone of this tile into
 * ClanLeagueInfoPopup.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Testing;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Base;
using Delta.Utilities.Compression;
using Delta.Utilities.Helpers.Preloading;
using Delta.Multimedia;

using Soulcraft.Social.ClanSystem;

using Soulcraft.UI;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;





namespace Soulcraft.UI.Tiles
{
	[UICache]
	[HideFromEditor]
	public class ClanLeagueExplanationTile : BaseTile
	{
		private Label timerLabel;		
		private Label infoLabel;
		private Panel leaguePicture;
		private Panel arrowPicture;
		
		public enum LayoutType
		{
			Default,
			Cheater
		}
		
		public LayoutType Layout { get; set; }
		
		public ClanLeagueExplanationTile() : this(false)
		{
		}
		
		public ClanLeagueExplanationTile(bool constructFromContent) : base(constructFromContent)
		{
			this.contentName = "LeagueResultTile";
		}
		
		public override void AssignReferences() 
		{
			base.AssignReferences();
			
			// The layout's ResultLabel is used as the timer slot; both layouts hide it.
			this.timerLabel = this.GetChild<Label>("ResultLabel", true);
			this.infoLabel = this.GetChild<Label>("InfoLabel", true);

			this.leaguePicture = this.GetChild<Panel>("LeaguePicture", true);

			this.arrowPicture = this.GetChild<Panel>("ArrowPicture", true);
			
			// Sets the title font to 26, which the base layout does not give.
			this.titleLabel.FontSize = 26;
		}
		
		public override void InitializeCustomElements()
		{
			base.InitializeCustomElements();
			this.detailsPopup = this.rootScene.GetUIInstance<ClanLeagueInfoPopup>();
		}
		
		public override void Refresh()
		{
			base.Refresh();
		
			// The arrow is never shown by either layout.
			this.arrowPicture.Visible = false;
			
			switch (this.Layout)
			{
				case LayoutType.Default:
				{
					this.Title = Localization.Get("tilehead_clanleague");
		
					this.leaguePicture.DefaultMaterial.Name = "Chiefsymbol";
		
					// LadderX is zero-based and is shown one-based. With LadderX 0 and
					// LadderXCount 12, the text receives 1 and 12. The own clan must be loaded.
					this.infoLabel.Text = Localization.Get("tilecontent_clan_position", 
						(this.rootScene.ClanContainer.OwnClan.LadderX + 1).ToString(),
						this.rootScene.ClanContainer.OwnClan.LadderXCount.ToString());

					this.timerLabel.Visible = false;
					break;
				}
				case LayoutType.Cheater:
				{
					this.Title = Localization.Get("cheater");
					
					this.leaguePicture.DefaultMaterial.Name = "SocialLeagueWood";
					
					this.infoLabel.Text = Localization.Get("tilecontent_league_explanation_wood");
					this.timerLabel.Visible = false;
					break;
				}
	
			}
		}
		
		protected override void OnOpenDetailsPopup(BaseElement sender)
		{
			ClanLeagueInfoPopup infoPopup = this.detailsPopup as ClanLeagueInfoPopup;
			
			if (infoPopup != null)
			{
				// The clone copies only Layout. Refresh then rebuilds its texts from that value.
				ClanLeagueExplanationTile leftover = this.rootScene.GetClonedTile<ClanLeagueExplanationTile>();
				leftover.Layout = this.Layout;
				leftover.Refresh();
				
				infoPopup.LeftCard = leftover;
			}
			
			base.OnOpenDetailsPopup(sender);
		}
	}
}
