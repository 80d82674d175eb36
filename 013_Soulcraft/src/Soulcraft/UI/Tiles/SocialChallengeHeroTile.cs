/*
 * Shows one hero card for the social survival challenge, either as a result entry or as a hero
 * summary. The caller sets the properties; Refresh then hides the optional controls and turns back
 * on those the chosen mode needs. With ShowResult the info block shows score and time, plus the
 * rank percentage unless the entry is a single or reward-page result. Without it, the card shows
 * the hero face, the hero level and the challenge start level.
 */
#region using

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Skills.Shapes;
using Soulcraft.UI.Scenes.Tiles;

#endregion

namespace Soulcraft.UI.Tiles
{
	[UICacheAttribute]
	[HideFromEditorAttribute]
	internal class SocialChallengeHeroTile : BaseTile
	{
		#region Constants and fields

		/// <summary>
		/// Public, unlike the other controls; in summary mode Refresh overwrites its material from
		/// HeroShape.
		/// </summary>
		public Panel PicturePanel;

		private Label rankLabel;
		private Label fameTextLabel;
		private Label fameLabel;
		private Panel fameIcon;
		private Panel resultIcon;
		private Label resultLabel;
		private Label gainedFameLabel;
		private Panel gainedFameIcon;

		private Label levelLabel;
		private Label defLevelLabel;
		private Panel resultBlock;
		private Panel infoBlock;
		private Label infoPlayerLevelLabel;
		private Label infoDefLevelLabel;

		private Label defenseLabel;
		private Panel border;
		private Label firstStatName;
		private Label secondStatName;
		private Panel secondStatIcon;
		private Label additionalLabel;

		#endregion

		#region Properties

		public string HeroName { get; set; }
		public SkinId HeroShape { get; set; }
		public int HeroLevel { get; set; }
		public int ChallengeStartLevel { get; set; }

		public int Score { get; set; }
		public int Seconds { get; set; }

		public bool ShowResult { get; set; }
		public float RankPercentage { get; set; }
		public bool IsSingleResult { get; set; }
		public bool IsRewardPageResult { get; set; }
		public bool ShowResultBlock { get; set; }

		public bool IsClanWarsResult { get; set; }

		public bool IsOwnResult { get; set; }

		#endregion

		#region Constructors

		public SocialChallengeHeroTile()
			: this(false)
		{
		}

		public SocialChallengeHeroTile(bool constructFromContent)
			: base(constructFromContent)
		{
			// Reuses the duel tile layout. ShowResultBlock defaults to true, so result entries
			// show their stat labels unless a caller turns them off.
			contentName = "DuelTile";

			HeroName = "";
			ShowResultBlock = true;
            IsClanWarsResult = false;
		}

		#endregion

		#region Methods

		public override void AssignReferences()
		{
			base.AssignReferences();
			rankLabel = GetChild<Label>("RankNumber", true);

			resultIcon = GetChild<Panel>("ResultIcon", true);
			resultLabel = GetChild<Label>("ResultLabel", true);

			PicturePanel = GetChild<Panel>("PlayerPicture", true);

			fameTextLabel = GetChild<Label>("FameLabel", true);
			fameLabel = GetChild<Label>("FameNumber", true);
			gainedFameIcon = GetChild<Panel>("FameIcon2", true);
			gainedFameLabel = GetChild<Label>("FameNumber2", true);
			fameIcon = GetChild<Panel>("FameIcon", true);

			levelLabel = GetChild<Label>("PlayerLevel", true);
			defLevelLabel = GetChild<Label>("DefenseLevel", true);

			infoBlock = GetChild<Panel>("InfoBlock", true);

            resultBlock = GetChild<Panel>("ResultBlock", true);
            infoPlayerLevelLabel = GetChild<Label>("PlayerLevel2", true);
            infoDefLevelLabel = GetChild<Label>("DefenseLevel2", true);

            // defenseLabel and secondStatName are bound to the same DefenseLabel child, so hiding
            // or relabelling one affects the other.
            defenseLabel = GetChild<Label>("DefenseLabel", true);
			border = GetChild<Panel>("PlayerBorder", true);
			firstStatName = GetChild<Label>("PlayerLevelLabel", true);
			secondStatName = GetChild<Label>("DefenseLabel", true);
			secondStatIcon = GetChild<Panel>("DefenseIcon", true);

			additionalLabel = GetChild<Label>("AdditionalLabel", true);
		}

		public override void Refresh()
		{
			base.Refresh();

            // The player's own entry is tinted dark blue; other entries are brown.
            if (IsOwnResult)
            {
                DefaultMaterial.BlendColor = TileColor_DarkBlue;
            }
            else
            {
                DefaultMaterial.BlendColor = TileColor_Brown;
            }

			// Hides the optional controls before the branches below turn on what each mode needs,
			// so a reused card keeps nothing left over from a previous mode.
			fameTextLabel.Visible = false;
			fameLabel.Visible = false;
			fameIcon.Visible = false;
			rankLabel.Visible = false;
            resultBlock.Visible = false;
            defLevelLabel.Visible = false;
            levelLabel.Visible = false;
            border.Visible = false;
            infoBlock.Visible = true;
			additionalLabel.Visible = false;

			Title = HeroName;

            if (ShowResult)
            {
                // Clan war results label the first stat with the score text; other results use the
                // wave text.
                if (IsClanWarsResult)
                {
                    firstStatName.Text = Localization.Get("tilestate_score");
                }
                else
                {
                    firstStatName.Text = Localization.Get("tilestate_social_survival_wave", "");
                }
                firstStatName.FontColor = Color.White;

                additionalLabel.Text = Localization.Get("tilecontent_time");
                additionalLabel.Visible = true;

                secondStatName.Visible = false;
                secondStatIcon.Visible = false;

                infoPlayerLevelLabel.Text = Score.ToString();
                infoPlayerLevelLabel.FontColor = Color.White;

                // Formats Seconds as minutes and zero-padded seconds, e.g. 125 becomes "2 : 05".
                infoDefLevelLabel.Text = (Seconds/60).ToString() + " : " + (Seconds % 60).ToString("00");
                infoDefLevelLabel.FontColor = Color.White;


                // Single and reward-page results hide the rank. Otherwise it shows RankPercentage
                // truncated to a whole number, e.g. 37.8 shows as "37%".
                if (IsSingleResult || IsRewardPageResult)
                {
                    fameLabel.Visible = false;
                    fameTextLabel.Visible = false;
                }
                else
                {
                    fameLabel.Visible = true;
                    fameTextLabel.Visible = true;
                    fameLabel.Text = ((int)RankPercentage).ToString() + "%";
                    fameTextLabel.Text = Localization.Get("daily_challenge_result_rank") + ":";
                }

                // ShowResultBlock decides whether the stat labels appear at all, after the
                // branches above have set their text.
                firstStatName.Visible = ShowResultBlock;
                additionalLabel.Visible = ShowResultBlock;
                infoPlayerLevelLabel.Visible = ShowResultBlock;
                infoDefLevelLabel.Visible = ShowResultBlock;
            }
			else
			{
				// The material name is built from the SkinId's name, e.g. a HeroShape named X
				// gives "HeroXFace".
				PicturePanel.DefaultMaterial.Name = "Hero" + HeroShape + "Face";
                infoPlayerLevelLabel.Text = HeroLevel.ToString();
                infoPlayerLevelLabel.FontColor = Color.White;
                infoDefLevelLabel.Text = ChallengeStartLevel.ToString();
                infoDefLevelLabel.FontColor = Color.White;
                firstStatName.Text = Localization.Get("daily_challenge_hero_level", "");
                firstStatName.FontColor = Color.White;
                secondStatName.Text = Localization.Get("daily_challenge_start_level");
                secondStatName.FontColor = Color.White;
				// The second stat appears only in summary mode; result mode hides it.
				secondStatIcon.DefaultMaterial.Name = "MiniChallenge";
				secondStatName.Visible = true;
				secondStatIcon.Visible = true;
				firstStatName.Visible = true;
				infoPlayerLevelLabel.Visible = true;
				infoDefLevelLabel.Visible = true;
            }
		}
	}
	#endregion
}
