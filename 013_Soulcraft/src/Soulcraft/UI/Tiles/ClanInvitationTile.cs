/*
 * Shows a clan invitation: the clan's logo, average player and defense levels, and its name in the
 * bottom label. Opening details builds a cloned copy of the tile and opens it as the left card of
 * a ClanInvitationPopup.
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
	/// This tile is used to display a clan invitation
	/// </summary>
	[UICache]
	[HideFromEditor]
	public class ClanInvitationTile : BaseTile
	{
		public Clan DisplayClan { get; set; }
		private Panel clanIconPanel;
		private Panel defenseIconPanel;
		private Label defenseLabel;
		private Label defenseLevelLabel;
		private Label playerLabel;
		private Label playerLevelLabel;
		private Label fameLabel;
		private Label fameLevelLabel;
		private Panel fameIconPanel;
		private Label bottomLabel;

		
		public ClanInvitationTile() : this(false)
		{
		}



		public ClanInvitationTile(bool constructFromContent) : base(constructFromContent)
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
			this.bottomLabel = this.GetChild<Label>("BottomLabel", true);

		}
		

		public override void InitializeCustomElements()
		{
			base.InitializeCustomElements();

			this.detailsPopup = this.rootScene.GetUIInstance<ClanInvitationPopup>();
		}
		
		public override void Refresh()
		{
			base.Refresh();
			// DisplayClan must be set before Refresh, because every line below reads from it.
			this.Title = Localization.Get("tilehead_clan_invite");

			this.clanIconPanel.DefaultMaterial.Name = "ClanLogo" + (this.DisplayClan.PictureIndex + 1).ToString("000");

			this.playerLabel.Text =  Localization.Get("tilecontent_average_player_level");;
			this.playerLevelLabel.Text = this.DisplayClan.AveragePlayerLevel.ToString();
			this.defenseLabel.Text = Localization.Get("tilecontent_average_defense_level");
			this.defenseLevelLabel.Text = this.DisplayClan.AverageDefenseLevel.ToString();
			
			// The fame slot of the shared layout is not used for invitations and is hidden.
			this.fameLabel.Visible = false;
			this.fameIconPanel.Visible = false;
			this.fameLevelLabel.Visible = false;

			this.bottomLabel.Visible = true;
			this.bottomLabel.Text = DisplayClan.Name;
		}

		protected override void OnOpenDetailsPopup(BaseElement sender)
		{
			// After the base handler runs, a cloned tile gets the same clan and is refreshed so it
			// draws its own content.
			base.OnOpenDetailsPopup(sender);

			ClanInvitationTile cloned = this.rootScene.GetClonedTile<ClanInvitationTile>();
			cloned.DisplayClan = this.DisplayClan;
			cloned.Refresh();

			ClanInvitationPopup popup = this.detailsPopup as ClanInvitationPopup;

			if (popup != null)
			{
				// The card is assigned before the popup opens. Any popup already open is closed
				// first, so the invitation popup replaces it instead of stacking on top.
				popup.LeftCard = cloned;

				if (this.rootScene.IsAnyPopupOpen())
				{
					this.rootScene.ClosePopupScene();
				}
				
				this.rootScene.OpenPopupScene (popup);
			}
		}

	}
}
