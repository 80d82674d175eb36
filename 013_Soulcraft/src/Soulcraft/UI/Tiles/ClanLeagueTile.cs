/*
 * Shows one clan as an entry in the league list. Refresh colours the tile by whether the clan is
 * the player's own or has already been challenged. Refresh fills the logo, the average player
 * level, the member count and the score, and shows the rank border when ShowRank is set. Opening
 * details passes the clan to the shared ClanDetailsPopup.
 */
using Delta.Utilities.Datatypes;
using Delta.UserInterface.Controls;
using Soulcraft.UI.Controls;
using Delta.UserInterface.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.Social.ClanSystem;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Tiles;
namespace Soulcraft.UI.Tiles
{
	/// <summary>
	/// This tile is used to display a clan in the league
	/// </summary>
	[UICache]
	[HideFromEditor]
	public class ClanLeagueTile : BaseTile
	{
		public bool ShowRank {get;set;}
		public int ClanLeagueRank { get; set; }
		public Clan DisplayClan { get; set; }
		/// <summary>
		/// Asks the clan container on every read, by clan id, the account's user id and the player
		/// id. DisplayClan must be non-null.
		/// </summary>
		public bool AlreadyChallenged
		{
			get
			{
				return this.rootScene.ClanContainer.AlreadyPlayedAgainstClan(this.DisplayClan.ClanId, this.rootScene.AccountData.UserId, this.rootScene.Player.PlayerId);
			}
		}

		private Panel clanIconPanel;
		private Panel defenseIconPanel;
		private Label defenseLabel;
		private Label defenseLevelLabel;
		private Label playerLabel;
		private Label playerLevelLabel;
		private Label fameLabel;
		private Label fameLevelLabel;
		private Panel fameIconPanel;
		
		private Panel infoBlockPanel;
		private Label additionalLabel;
		
		private Panel playerBorderPanel;
		#region
		private Label borderRankLabel;
		private Label borderLevelLabel;
		private Label borderDefenseLabel;
		#endregion
		
		public ClanLeagueTile() : this(false)
		{
		}
		
		public ClanLeagueTile(bool constructFromContent) : base(constructFromContent)
		{
			this.contentName = "ClanLeagueTile";
		}
		
		public override void AssignReferences() 
		{
			base.AssignReferences();
			
			this.clanIconPanel = this.GetChild<Panel>("ClanIcon", true);
			this.defenseIconPanel = this.GetChild<Panel>("DefenseIcon", true);
			this.defenseLabel = this.GetChild<Label>("DefenseLabel", true);
			this.defenseLevelLabel = this.GetChild<Label>("DefenseLevel2", true);
			this.playerLabel = this.GetChild<Label>("PlayerLevelLabel", true);
			this.playerLevelLabel = this.GetChild<Label>("PlayerLevel2", true);
			this.fameLabel = this.GetChild<Label>("FameLabel", true);
			this.fameLevelLabel = this.GetChild<Label>("FameNumber", true);
			this.fameIconPanel = this.GetChild<Panel>("FameIcon", true);
			
			this.infoBlockPanel = this.GetChild<Panel>("InfoBlock", true);
			this.additionalLabel = this.GetChild<Label>("AdditionalLabel", true);
			
			this.playerBorderPanel = this.GetChild<Panel>("PlayerBoarder", true);
			this.borderDefenseLabel = this.GetChild<Label>("DefenseLevel", true);
			this.borderLevelLabel = this.GetChild<Label>("PlayerLevel", true);
			this.borderRankLabel = this.GetChild<Label>("RankNumber", true);		
		}
		
		public override void InitializeCustomElements()
		{
			base.InitializeCustomElements();
			
			this.detailsPopup = this.rootScene.GetUIInstance<ClanDetailsPopup>();
		}
		
		public override void Refresh()
		{
			base.Refresh();

			this.Title = this.DisplayClan.Name + "\\n" + "(" + Localization.Get("tilehead_wins") + ": " + this.DisplayClan.LeagueWins + ")";

			// Own clan wins over the challenged check, so the player's own clan is never greyed
			// here. Other challenged clans are greyed, and the rest get brown.
			if (this.DisplayClan.ClanId == this.rootScene.ClanContainer.OwnClan.ClanId)
			{
				this.DefaultMaterial.BlendColor = TileColor_DarkBlue;
			}
			else if (this.AlreadyChallenged)
			{
				this.GreyscaleOnly = true;
			}
			else
			{
				this.DefaultMaterial.BlendColor = TileColor_Brown;
			}		
			if (this.ShowRank)
			{
				this.playerBorderPanel.Visible = true;
				// The rank label is filled only when ShowRank is set.
				this.borderRankLabel.Text = "##" + this.ClanLeagueRank.ToString();
			}
			
			// Logo name from the one-based index: PictureIndex 0 gives Clanlogo001.
			this.clanIconPanel.DefaultMaterial.Name = "Clanlogo" + (this.DisplayClan.PictureIndex + 1).ToString("000");
		
			this.infoBlockPanel.Visible = false;
			this.infoBlockPanel.Visible = true;
		
			this.playerLabel.Text =  Localization.Get("tilecontent_average_player_level");;
			this.playerLevelLabel.Text = this.DisplayClan.AveragePlayerLevel.ToString();

			// The defense-level slot is reused to show the member count, captioned by
			// additionalLabel. The defense label and icon are hidden.
			this.defenseLevelLabel.Text = this.DisplayClan.ClanMembers.Count.ToString();
			
			this.additionalLabel.Visible = true;
			this.additionalLabel.Text = Localization.Get("tilecontent_members");
			
			this.defenseLabel.Visible = false;
			this.defenseIconPanel.Visible = false;
			
			// The fame slot shows the clan score instead.
			this.fameLabel.Text = Localization.Get("tilestate_score");
			this.fameLevelLabel.Text = this.DisplayClan.Score.ToString();
			
			// For greyed tiles this replaces the blend colour chosen above with blue-grey and
			// greys the texts. Other tiles get white and defense-point font colours.
			if (this.GreyscaleOnly)
			{
				this.titleLabel.FontColor = Color.Grey;
				this.DefaultMaterial.BlendColor = TileColor_BlueGray;
				this.playerLabel.FontColor = Color.Grey;
				this.playerLevelLabel.FontColor = Color.Grey;
				this.defenseLevelLabel.FontColor = Color.Grey;
				this.additionalLabel.FontColor = Color.Grey;
			}
			else
			{
				this.titleLabel.FontColor = Color.White;
				this.playerLabel.FontColor = FontColor_DefensePoints;
				this.playerLevelLabel.FontColor = FontColor_DefensePoints;
				this.defenseLevelLabel.FontColor = Color.White;
				this.additionalLabel.FontColor = Color.White;
			}
		}
		
		protected override void OnOpenDetailsPopup(BaseElement sender)
		{
			// keep this on top because it may be overriden below by inherited classes
			
			ClanDetailsPopup detailPopup = this.detailsPopup as ClanDetailsPopup;
			
			if (detailPopup != null)
			{
				// The clan is handed over before the base method runs so the popup shows this
				// clan.
				detailPopup.DisplayClan = this.DisplayClan;
			}
			
			base.OnOpenDetailsPopup(sender);
		}
	}
}
