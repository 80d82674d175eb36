/*
 * Shows one line of the post-level reward breakdown, and RewardingType decides its title, picture,
 * bottom labels and tint. Setting RewardingType or PlayedLevel calls Refresh at once, so
 * AssignReferences must already have found the child labels. For Level and LevelLost, PlayedLevel
 * must also be non-null whenever Refresh runs. After that, Tick rewrites the XP and soul labels on
 * every tick from StatPackageXP and StatPackageSoul, and shows 0 when a package is missing.
 */
namespace Soulcraft.UI.Tiles
{
    using Delta;
	using BralaVan;
	using Delta.Graphics;
	using Delta.UserInterface;
	using Delta.UserInterface.Base;
	using Delta.UserInterface.Controls;
	using Delta.UserInterface.Materials;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.Helpers;
	using Soulcraft.UI.Scenes;
    using Soulcraft.Level;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.Engine;
    using System;
    using Soulcraft.UI.Scenes.Popups.Game;

    [HideFromEditor]
	[UICache]
	public class EarnTile : BaseTile
	{
		public const float MaxTickTime = 1.25f;

		#region Enums

		/// <summary>
		/// Level and LevelLost show the level result with its play time, and LevelLost only adds a
		/// red tint. Bonus shows the difficulty, while Booster and GoldMember show whether that
		/// bonus applied.
		/// </summary>
		public enum EarnedRewardType
		{
			Level,
			LevelLost,
			Bonus,
			Booster,
			GoldMember
		}

		#endregion

		#region Fields

		private EarnedRewardType rewardingType;
		private Panel locationPicture;
		private Label xpValueLabel;
		private Panel xpPicturePanel;
		private Panel soulPicturePanel;
		private Label soulLabel;
		private Label bottomLabelLeft;
		private Label bottomLabelRight;
		private Label bottomLabelCenter;
        private Label bonusMultiplierLabel;

		private float currentXpValue = 0;
        private float currentSoulValue = 0;

		private float valueTPS = 0;
		private float soulTPS = 0;

        private float valueAccum = 0;
		private float soulsAccum = 0;

        private bool soundPlayed = false;

        /// <summary>
        /// Refresh shows this as a percentage: 0.25 becomes +25%. The int cast truncates, so 0.259
        /// also shows +25%.
        /// </summary>
        public float DifficultyScaler = 0f;

        /// <summary>
        /// The booster state is read from the account once per tile and reused on later Refresh
        /// calls. A booster that changes afterwards therefore does not change this tile.
        /// </summary>
        private bool activeBoosterCacheSetted = false;
        private bool activeBoosterCache = false;
        /// <summary>
        /// Refresh overwrites this in every reward case before applying it to the location picture,
        /// so a value assigned from outside does not survive a Refresh.
        /// </summary>
        public string LocationMaterialName = "";

        private SoulcraftLevel playedLevel;

		#endregion

		#region Properties

		/// <summary>
		/// Both setters call Refresh immediately, which needs AssignReferences to have run. For
		/// Level or LevelLost, PlayedLevel has to be set before RewardingType, since Refresh reads
		/// its Playtime.
		/// </summary>
		public EarnedRewardType RewardingType { get { return rewardingType; } set { rewardingType = value; Refresh(); } }
        public bool IsNoRewardingTile { get; set; }

        public SoulcraftLevel PlayedLevel { get { return playedLevel; } set { playedLevel = value; Refresh(); } }

		public PlayerStatPackage StatPackageXP { get; set; }
		public PlayerStatPackage StatPackageSoul { get; set; }

		#endregion

		public EarnTile() : this(false)
		{
		}


		public EarnTile(bool constructFromContent) : base(constructFromContent)
		{
			contentName = "RewardTile";

			currentSoulValue = 0;
			currentXpValue = 0;

            valueAccum = 0f;
			soulsAccum = 0f;

            IsNoRewardingTile = false;
            soundPlayed = false;
            LocationMaterialName = "";

            activeBoosterCacheSetted = false;
            activeBoosterCache = false;
		}


		public override void AssignReferences()
		{
			base.AssignReferences();
			xpValueLabel = GetChild<Label>("XPAmount");
			soulLabel = GetChild<Label>("SoulAmount");
            // This is the default soul color. The GoldMember case later copies it to the XP label,
            // and the not-boosted branches replace it with light grey.
            soulLabel.FontColor = TileColor_GreenBlue;

            bonusMultiplierLabel = GetChild<Label>("BonusLabel");

			locationPicture = GetChild<Panel>("LocationPicture");
			bottomLabelLeft = GetChild<Label>("LeftLabel");
			bottomLabelRight = GetChild<Label>("RightLabel");
			bottomLabelCenter = GetChild<Label>("MiddleLabel");
			xpPicturePanel = GetChild<Panel>("XPPicture");
			soulPicturePanel = GetChild<Panel>("SoulPicture");
            DefaultMaterial.BlendColor = TileColor_DarkGreen;
		}


		public override void Refresh()
		{
            if (rewardingType == EarnedRewardType.Level || rewardingType == EarnedRewardType.LevelLost)
            {
                // Only minutes and seconds are shown: 75 seconds shows 01:15, and 3700 seconds
                // shows 01:40 because the hour is dropped.
                bottomLabelRight.Text = TimeSpan.FromSeconds(PlayedLevel.Playtime).ToString(@"mm\:ss");
            }

			if (GreyscaleOnly)
			{
				locationPicture.DefaultMaterial.BlendColor = GreyScaleColor;
				xpPicturePanel.DefaultMaterial.BlendColor = GreyScaleColor;
				soulPicturePanel.DefaultMaterial.BlendColor = GreyScaleColor;

				titleLabel.FontColor = Color.Grey;
			}
			else
			{
				locationPicture.DefaultMaterial.BlendColor = Color.White;
				xpPicturePanel.DefaultMaterial.BlendColor = Color.White;
				soulPicturePanel.DefaultMaterial.BlendColor = Color.White;

				titleLabel.FontColor = Color.White;
			}

            // These labels show the stored counters, but Tick replaces both on every tick, so they
            // matter only until the first tick.
            soulLabel.Text = ((long)currentSoulValue).ToString();
			xpValueLabel.Text = ((long)currentXpValue).ToString();
            bonusMultiplierLabel.Text = "+" + (int)(DifficultyScaler * 100) + "%";

			switch (RewardingType)
			{
				case EarnedRewardType.Level:
                case EarnedRewardType.LevelLost:
                    var diff = PlayedLevel.MetaLevel.Difficulty;

                    soulLabel.Visible = true;
                    bonusMultiplierLabel.Visible = true;

                    LocationMaterialName = "ResultWin";
                    if (RewardingType == EarnedRewardType.LevelLost)
                    {
                        DefaultMaterial.BlendColor = TileColor_LightRed;
                    }

                    // The difficulty key is difficulty0 for Tutorial and otherwise the enum value
                    // plus one, so a value of 1 reads difficulty2. The title gets a literal
                    // backslash-n sequence, not a newline character.
                    Title = Localization.Get("tilehead_collected") + "\\n(" +
                        Localization.Get("difficulty" + (diff == DifficultyType.Tutorial ? "0" : ((int)diff + 1).ToString())) + ")";

					bottomLabelCenter.Visible = false;
					bottomLabelLeft.Visible = true;
					bottomLabelLeft.Text = Localization.Get("tilecontent_time");
					bottomLabelRight.Visible = true;
					break;

				case EarnedRewardType.Bonus:
                    Title = Localization.Get("tilehead_level");
                    LocationMaterialName = "ResultWin";

                    bonusMultiplierLabel.Visible = true;

                    bottomLabelLeft.Visible = false;
                    // Without a played level, the center label keeps its previous visibility and
                    // text.
                    if (PlayedLevel != null)
					{
						var difficulty = PlayedLevel.MetaLevel.Difficulty;
						bottomLabelCenter.Visible = true;
						bottomLabelCenter.Text = Localization.Get("difficulty" + (difficulty == DifficultyType.Tutorial ? "0" : ((int)difficulty + 1).ToString()));
						bottomLabelCenter.FontColor = DifficultyHelper.GetDifficultyColor(difficulty);
					}
					bottomLabelRight.Visible = false;

					break;

				case EarnedRewardType.Booster:
					Title = Localization.Get("tilehead_booster");

                    LocationMaterialName = "BoosterWin20";

                    bonusMultiplierLabel.Visible = false;
					bottomLabelLeft.Visible = false;
					bottomLabelRight.Visible = false;
                    bottomLabelCenter.Visible = true;

                    if (!activeBoosterCacheSetted)
                    {
                        activeBoosterCache = rootScene.AccountData.ActiveBooster != null && rootScene.AccountData.ActiveBooster.IsActive;
                        activeBoosterCacheSetted = true;
                    }

                    if (activeBoosterCache)
					{
						bottomLabelCenter.Text = Localization.Get("tilecontent_boosted");
						bottomLabelCenter.FontColor = Color.White;
					}
					else
					{
						bottomLabelCenter.Text = Localization.Get("tilecontent_notboosted");
						bottomLabelCenter.FontColor = Color.Grey;
						DefaultMaterial.BlendColor = TileColor_BlueGray;
                        soulLabel.FontColor = Color.LightGrey;
						xpValueLabel.FontColor = Color.LightGrey;
                    }
					break;

				case EarnedRewardType.GoldMember:
					Title = Localization.Get("tilehead_gold_member_bonus");

                    LocationMaterialName = "Goldmember";

                    xpPicturePanel.Visible = false;
					bonusMultiplierLabel.Visible = false;
					bottomLabelLeft.Visible = false;
					bottomLabelRight.Visible = false;
					bottomLabelCenter.Visible = true;

					// Premium is read on every Refresh, unlike the cached booster state. For a
					// premium account, the XP label takes the soul label's current color.
					if (rootScene.AccountData.Premium)
					{
						bottomLabelCenter.Text = Localization.Get("tilecontent_boosted");
						bottomLabelCenter.FontColor = Color.White;
                        xpValueLabel.FontColor = soulLabel.FontColor;
                    }
					else
					{
						bottomLabelCenter.Text = Localization.Get("tilecontent_notboosted");
						bottomLabelCenter.FontColor = Color.Grey;
						DefaultMaterial.BlendColor = TileColor_BlueGray;
                        soulLabel.FontColor = Color.LightGrey;
                        xpValueLabel.FontColor = Color.LightGrey;
                    }
					break;
			}

			locationPicture.DefaultMaterial.Name = LocationMaterialName;

			// The base refresh runs last, after this tile has set Title, the tint and the location
			// material.
			base.Refresh();
		}


		protected override void Tick()
		{
			base.Tick();
            // The count-up sound starts on the first tick that has an XP package. It plays once
            // per tile and never on a no-reward tile.
            if (StatPackageXP != null)
            {
                xpValueLabel.Text = StatPackageXP.Current.ToString();
                if (!soundPlayed && !IsNoRewardingTile)
                {
                    soundPlayed = true;
                    Soulcraft.Engine.Sound.Play("result_XPcountup");
                }   
            }
			else
            {
                xpValueLabel.Text = "0";
            }

			// For gold members, the XP column shows the fixed +100% text on every tick instead of
			// a count. The soul label is filled the same way in both branches.
			if (rewardingType == EarnedRewardType.GoldMember)
			{
				xpValueLabel.Text = "+100%";
				if ( StatPackageSoul != null )
				{
					soulLabel.Text = StatPackageSoul.Current.ToString();
				}
				else
				{
					soulLabel.Text = "0";
				}
			}
			else
            {
                if (StatPackageSoul != null)
                {
                    soulLabel.Text = StatPackageSoul.Current.ToString();
                }
                else
                {
                    soulLabel.Text = "0";
                }
            }
		}
	}
}
