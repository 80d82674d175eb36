/*
 * Shows the daily league's gold reward on the shared league result layout. AssignReferences binds
 * and hides controls and resets isPromotion to false, so a value set before it runs is lost.
 * Refresh then picks the promotion or victory texts and colour, and shows RewardAmount with a gold
 * picture.
 */
#region using

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Tiles;

#endregion

namespace Soulcraft.UI.Tiles
{
	[HideFromEditorAttribute]
	[UICacheAttribute]
	public class SocialLeagueRewardTile : BaseTile
	{
		#region Constants and fields

		private Label buttomLabel;

		private Label goldAmountLabel;
		private Label goldLabel;
		private Panel goldPicture;

		#endregion

		#region Properties

		public bool isPromotion { get; set; }
		public int RewardAmount { get; set; }

		#endregion

		#region Constructors

		public SocialLeagueRewardTile()
			: this(false)
		{
		}

		public SocialLeagueRewardTile(bool constructFromContent)
			: base(constructFromContent)
		{
			contentName = "LeagueResultTile";
			RewardAmount = 99999999;
		}

		#endregion

		#region Methods

		public override void AssignReferences()
		{
			base.AssignReferences();

			buttomLabel = GetChild<Label>("ResultLabel", true);
			goldAmountLabel = GetChild<Label>("PositionLabel", true);
			goldAmountLabel.Visible = true;
			goldLabel = GetChild<Label>("DoneLabel", true);
			goldLabel.Visible = true;
			goldPicture = GetChild<Panel>("LeaguePicture", true);
			Label infoLabel = GetChild<Label>("InfoLabel", true);
			infoLabel.Visible = false;
			Panel arrowPicture = GetChild<Panel>("ArrowPicture", true);
			arrowPicture.Visible = false;

			isPromotion = false;

			ShowDetailsButton = false;
		}

		public override void Refresh()
		{
			base.Refresh();
			if (isPromotion)
			{
				titleLabel.FontSize = 26;
				titleLabel.Text = Localization.Get("tilehead_league_daily_reward");
				buttomLabel.Text = Localization.Get("tilestate_league_promotion");
				DefaultMaterial.BlendColor = TileColor_BlueGray;
				// A promotion overwrites RewardAmount with 0. The tile then shows 0 gold, and a
				// later non-promotion Refresh keeps showing 0 until the caller sets the amount
				// again.
				RewardAmount = 0;
			}
			else
			{
				titleLabel.Text = Localization.Get("tilehead_league_victory");
				buttomLabel.Text = Localization.Get("tilestate_league_your_reward");
				DefaultMaterial.BlendColor = TileColor_Gold;
			}

			// The amount is shown as plain integer text, e.g. 1500 shows as "1500".
			goldAmountLabel.Text = RewardAmount.ToString();
			goldLabel.Text = Localization.Get("gold");
			goldPicture.DefaultMaterial.Name = "Goldpack10Dollar";
		}
		#endregion
	}
}
