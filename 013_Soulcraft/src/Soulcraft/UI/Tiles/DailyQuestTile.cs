/*
 * Shows one daily quest as a tile in a chain. The tile's color, head marker, reward strip and path
 * segment all follow from its state, reward data and position. AssignReferences must run first,
 * because Refresh writes to the child panels it looks up without checking them for null. Callers
 * set State, the reward data, QuestPosition, QuestCount and BackgroundName, then call Refresh to
 * apply them. Refresh also decides ShowHead, which UpdateControl reads every frame to pulse the
 * head panel. While the tile is active, UpdateControl also places the four glow strips.
 */
namespace Soulcraft.UI.Tiles
{
	using Delta;
	using BralaVan;
	using Delta.Graphics;
	using Delta.UserInterface;
	using Delta.UserInterface.Base;
	using Delta.UserInterface.I18n;
	using Delta.UserInterface.Controls;
	using Delta.UserInterface.Materials;
	using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
	using Soulcraft.Campaign.DailyQuests;
    using Delta.Utilities.Datatypes.AntiHack;
    using Soulcraft.Equipment;
    using Soulcraft.Helpers;
	using Soulcraft.Level;
    using Soulcraft.UI.Scenes.Tiles;
    using System;

    [HideFromEditor]
	[UICache]
	public class DailyQuestTile : PlayTile
	{
		#region Fields

		/// <summary>
		/// Fractions of DrawArea used for the top and bottom glow strips: the full width and about
		/// 6.6% of the height.
		/// </summary>
		public readonly Size relativeHorizontal = new Size( 1f, 0.06622f );
		/// <summary>
		/// Fractions used for the left and right glow strips: about 14.7% of the width and 86.8% of
		/// the height, centered vertically.
		/// </summary>
		public readonly Size relativeVertical = new Size( 0.14652f, 0.86754f );

		private Button detailButton = null;
		private Button infoButton = null;
		private Panel rewardPanel = null;
		private Panel rewardIconPanel = null;
		private Label rewardLabel = null;

		private Panel questStatusPanel = null;
		private Panel pathPanel = null;
		private Panel headPanel = null;

        /// <summary>
        /// Background tints for each state. Final replaces the state tint when a reward is shown on
        /// a tile that is not open.
        /// </summary>
        public static readonly Color TileColor_DailyOpen = new Color(0.654f, 0.627f, 1f, 1f);
        public static readonly Color TileColor_DailySolved = new Color(0.388f, 0.545f, 1f, 1f);
        public static readonly Color TileColor_DailyLocked = new Color(0.345f, 0.431f, 0.678f, 1f);
        public static readonly Color TileColor_DailyFinal = new Color(0.505f, 0.407f, 0.686f, 1f);

        private Material stateSolvedMaterial = null;
		/// <summary>
		/// Phase of the head pulse, kept in 0..360. scaleUp says which way it moves next.
		/// </summary>
		private float wobbleScale = 0;
		private bool scaleUp = false;

		#endregion

		#region Properties

		public bool ShowHead { get; set; }
		public bool ShowReward { get; set; }
		public DailyQuestLevelState State { get; set; }
		public int QuestPosition { get; set; }
		public int QuestCount { get; set; }

		public string BackgroundName { get; set; }
		public Item ItemReward { get; set; }
		public SecureLong GoldReward { get; set; }
		public DailyQuestRewardType TypeOfReward { get; set; }

		#endregion

		public DailyQuestTile() : this(false)
		{
		}


		public DailyQuestTile(bool constructFromContent) : base(constructFromContent)
		{
			contentName = "CampaignTile";
			ShowReward = false;
			LevelType = LevelType.DailyQuest;
            tileGlowBottom = new Material("TilePaperGlowBottom");
            tileGlowLeft = new Material("TilePaperGlowLeft");
            tileGlowRight = new Material("TilePaperGlowRight");
            tileGlowTop = new Material("TilePaperGlowTop");
            ItemReward = null;
			GoldReward = 0;
			TypeOfReward = DailyQuestRewardType.Undefined;
		}


		/// <summary>
		/// Only the two buttons are null-checked here. Refresh uses the other children directly.
		/// </summary>
		public override void AssignReferences()
		{
			base.AssignReferences();
			detailButton = GetChild<Button>("StoryDetails");
			if (detailButton != null)
			{
				detailButton.Visible = false;
			}

			infoButton = GetChild<Button>("UnlockDetails");
			if (infoButton != null)
			{
				infoButton.Visible = false;
			}
			rewardPanel = GetChild<Panel>("RewardPanel");
			rewardIconPanel = GetChild<Panel>("RewardIcon");
			rewardLabel = GetChild<Label>("RewardLabel");
			questStatusPanel = GetChild<Panel>("WinPanel");
			pathPanel = GetChild<Panel>("PathPanel");
			headPanel = GetChild<Panel>("HeadPanel");
			stateSolvedMaterial = new Material("GoldClaimed");
		}


        public override void Refresh()
		{
			base.Refresh();
			questStatusPanel.Visible = State == DailyQuestLevelState.Solved;
			rewardPanel.Visible = ShowReward;

            // Refresh recomputes ShowHead every time, so a value set from outside lasts only until
            // the next Refresh. Only the Open state turns it on.
            ShowHead = false;

            switch (State)
			{
				case DailyQuestLevelState.Open:
					titleLabel.FontColor = Color.White;
					locationPicturePanel.DefaultMaterial.BlendColor = Color.White;
					gameModePicturePanel.DefaultMaterial.BlendColor = Color.White;
					DefaultMaterial.BlendColor = TileColor_DailyOpen;

                    ShowHead = true;

                    break;

				case DailyQuestLevelState.Solved:
					titleLabel.FontColor = Color.White;
					locationPicturePanel.DefaultMaterial.BlendColor = Color.White;
					gameModePicturePanel.DefaultMaterial.BlendColor = Color.White;
					DefaultMaterial.BlendColor = TileColor_DailySolved;

                    break;

				case DailyQuestLevelState.Locked:
					titleLabel.FontColor = Color.Grey;
					locationPicturePanel.DefaultMaterial.BlendColor = Color.Grey;
					gameModePicturePanel.DefaultMaterial.BlendColor = Color.Grey;
					DefaultMaterial.BlendColor = TileColor_DailyLocked;

                    break;
			}

			if ( ShowHead )
			{
				headPanel.Visible = true;
			}
			else
			{
				headPanel.Visible = false;
			}

			// This overrides the earlier assignment from ShowReward alone, because the strip also
			// needs a defined reward type. The cases below can still hide it when the gold amount
			// is zero or less or when no item is set.
			rewardPanel.Visible = ShowReward && TypeOfReward != DailyQuestRewardType.Undefined;
			if (TypeOfReward != DailyQuestRewardType.Undefined)
			{
				switch (TypeOfReward)
				{
					case DailyQuestRewardType.Gold:
						if ((long)GoldReward > 0)
						{
							rewardLabel.Text = Localization.Get("campaign_reward_gold", ValueHelper.GetValue(GoldReward, 2));
							rewardIconPanel.DefaultMaterial.Name = "ResultGold";
						}
						else
						{
							rewardPanel.Visible = false;
						}
						break;
					case DailyQuestRewardType.Item:
					case DailyQuestRewardType.EpicItem:
						if (ItemReward != null)
						{
							// An equipment type not listed here leaves the label text from the
							// previous Refresh in place.
							switch (ItemReward.Type)
							{
								case EquipmentType.Amulet:
									rewardLabel.Text = Localization.Get("campaign_reward_amulet");
									break;
								case EquipmentType.Armor:
									rewardLabel.Text = Localization.Get("campaign_reward_armor");
									break;
								case EquipmentType.Boots:
									rewardLabel.Text = Localization.Get("campaign_reward_boots");
									break;
								case EquipmentType.Helmet:
									rewardLabel.Text = Localization.Get("campaign_reward_helmet");
									break;
								case EquipmentType.SecondaryGem:
									rewardLabel.Text = Localization.Get("campaign_reward_gem");
									break;
								case EquipmentType.Weapon:
									rewardLabel.Text = Localization.Get("campaign_reward_weapon");
									break;
							}
							rewardIconPanel.DefaultMaterial.Name = ItemReward.MaterialName;
						}
						else
						{
							rewardPanel.Visible = false;
						}
						break;
				}
			}

			// This runs after the state switch so that it overrides the state tint: a solved or
			// locked tile that still shows a reward gets TileColor_DailyFinal.
			if (rewardPanel.Visible && State != DailyQuestLevelState.Open)
			{
				DefaultMaterial.BlendColor = TileColor_DailyFinal;
			}

			// Position 1 gets the start segment even when QuestCount is also 1, and the last
			// position gets the end segment. A middle position uses its number, so position 3 of 5
			// gives TilePaperLine3.
			if (QuestPosition == 1)
			{
				pathPanel.DefaultMaterial.Name = "TilePaperLineStart";
			}
			else if (QuestPosition == QuestCount)
			{
				pathPanel.DefaultMaterial.Name = "TilePaperLineEnd";
			}
			else
			{
				pathPanel.DefaultMaterial.Name = "TilePaperLine" + QuestPosition;
			}

			// The default, active and disabled states all use the same background image name. The
			// per-state tint is carried by BlendColor.
			DefaultMaterial.Name = BackgroundName;
			ActiveMaterial.Name = BackgroundName;
			DisabledMaterial.Name = BackgroundName;
		}


		protected override void UpdateControl()
		{
			base.UpdateControl();

            // The glow rectangles are rebuilt each frame from the current DrawArea. For a 0.2 by
            // 0.3 area, the top and bottom strips are 0.2 wide and about 0.0199 high before the
            // small widening constants are added. The side strips are about 0.0293 wide and 0.2603
            // high.
            if (Active && !BaseTile.SuppressActiveBorder)
            {
                float width = DrawArea.Width * relativeHorizontal.Width;
                float height = DrawArea.Height * relativeHorizontal.Height;

                frameOffset = new Size(0 * DrawArea.Width, 0 * DrawArea.Height);
                glowBottomDrawArea = new Rectangle(DrawArea.Center.X - width * 0.5f - 0.0036f, DrawArea.Bottom - height, width + 0.0096f, height + 0.0096f);
                glowTopDrawArea = new Rectangle(DrawArea.Center.X - width * 0.5f - 0.0036f, DrawArea.Top - 0.006f, width + 0.0096f, height + 0.006f);

                width = DrawArea.Width * relativeVertical.Width;
                height = DrawArea.Height * relativeVertical.Height;

                glowLeftDrawArea = new Rectangle(DrawArea.Left - 0.0048f, DrawArea.Center.Y - height * 0.5f, width + 0.0048f, height);
                glowRightDrawArea = new Rectangle(DrawArea.Right - width + 0.0024f, DrawArea.Center.Y - height * 0.5f, width + 0.0048f, height);
            }

            // The phase moves 270 per unit of Time.Delta and bounces at 0 and 360, where it is
            // clamped and its direction flipped. The scale is |sin| / 12 + 0.83, so it stays
            // between 0.83 and about 0.913.
            if (ShowHead)
            {
                if (scaleUp)
                {
                    wobbleScale += Time.Delta * 270;
                }
                else
                {
                    wobbleScale -= Time.Delta * 270;
                }

                if (wobbleScale > 360)
                {
                    wobbleScale = 360;
                    scaleUp = false;
                }
                else if (wobbleScale < 0)
                {
                    wobbleScale = 0;
                    scaleUp = true;
                }

                headPanel.Scale = MathHelper.Abs(MathHelper.Sin(wobbleScale)) / 12 + 0.83f;
            }
        }
	}
}
