/*
 * Shows either one clan or, when DisplayClan is null, a prompt to create or auto-join a clan,
 * chosen by LayoutType. Refresh fills the picture, title and texts. Opening details hands the clan
 * to a shared ClanDetailsPopup.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Soulcraft.Social.ClanSystem;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.I18n;

namespace Soulcraft.UI.Tiles
{
	/// <summary>
	/// This tile is used to display a clan
	/// </summary>
	[UICache]
	[HideFromEditor]
	public class ClanInfoTile : BaseTile
	{
		public Clan DisplayClan { get; set; }

		public ClanTextTile.TileTextType LayoutType { get; set; }

		private Panel picturePanel;

		private Label infoLabel;

		private Label bottomLabel;

		public ClanInfoTile() : this(false)
		{
		}

		public ClanInfoTile(bool constructFromContent) : base(constructFromContent)
		{
			this.contentName = "SarielInfoTile";
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			this.picturePanel = this.GetChild<Panel>("Picture", true);
			this.infoLabel = this.GetChild<Label>("InfoLabel", true);
			this.bottomLabel = this.GetChild<Label>("BottomLabel", true);

		}

		public override void InitializeCustomElements()
		{
			base.InitializeCustomElements();

			// The tile uses the shared clan details popup, but its own details button is hidden.
			this.detailsPopup = this.rootScene.GetUIInstance<ClanDetailsPopup>();
			this.detailsButton.Visible = false;
		}

		public override void Refresh()
		{
			base.Refresh();

			if (DisplayClan != null)
			{
				this.Title = this.DisplayClan.Name;

				// The logo name is the one-based picture index padded to three digits:
				// PictureIndex 4 gives Clanlogo005.
				this.picturePanel.DefaultMaterial.Name = "Clanlogo" + (this.DisplayClan.PictureIndex + 1).ToString("000");

				this.infoLabel.Text = this.DisplayClan.Description;

				this.bottomLabel.Text = (this.DisplayClan.Open)? Localization.Get("clanstate_open"):Localization.Get("clanstate_closed");
				this.bottomLabel.Visible = true;
			}
			else
			{
				this.bottomLabel.Visible = false;

				// Only CreateClan and AutoJoinClan set texts here. Any other layout type leaves
				// the title, picture and info text as they were.
				switch (this.LayoutType)
				{
					case ClanTextTile.TileTextType.CreateClan:
						{
							this.Title = Localization.Get("tilehead_clan_createclan");

							this.picturePanel.DefaultMaterial.Name = "ClanCreate";

							this.infoLabel.Text = Localization.Get("tilecontent_clan_createclan");
							break;
						}

					case ClanTextTile.TileTextType.AutoJoinClan:
						{
							this.Title = Localization.Get("tilehead_clan_autojoin");

							this.picturePanel.DefaultMaterial.Name = "ClanJoin";

							this.infoLabel.Text = Localization.Get("tilecontent_clan_autojoin");
							break;
						}
				}
			}
		}

		protected override void OnOpenDetailsPopup(BaseElement sender)
		{
			// keep this on top because it may be overriden below by inherited classes

			ClanDetailsPopup detailPopup = this.detailsPopup as ClanDetailsPopup;

			// The clan, which may be null for prompt tiles, is handed over before the base method
			// runs so the popup shows this clan.
			if (detailPopup != null)
			{
				detailPopup.DisplayClan = this.DisplayClan;
			}

			base.OnOpenDetailsPopup(sender);
		}

	}
}
