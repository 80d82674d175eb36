/*
 * Two tiles built from named layout content. SocialPlayerTile shows a ladder player's name, shape,
 * picture, league results, and fame or defense potions; SurvivalChallengeTile shows one survival
 * challenge on the location tile layout. Each runs the same sequence: the constructor picks the
 * layout by content name, AssignReferences looks up child controls by name and hides the ones left
 * unused, and Refresh fills them from the current data. AssignReferences must run before Refresh
 * and before the ShowRankScores setter, because these read the fields it assigns. Data comes from
 * the base tile's player and from rootScene.LadderContainer, or from ChallengeData.
 */
using System;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.I18n;
using Soulcraft.Helpers;
using Delta.Utilities.Achievements;
using Soulcraft.Level;
using Delta.Utilities.Helpers.Preloading;
using Delta.InputSystem;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.SurvivalMode;
using Soulcraft.Skills.Shapes;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.Entities.Units.Skins.PlayerSkins;

namespace Soulcraft.UI.Tiles
{
    #region classes

    /// <summary>
    /// This tile shows a player's name, picture, score etc. before, after or at a network match.
    /// </summary>
    [HideFromEditor]
    [UICache]
    internal class SocialPlayerTile : BaseTile
    {
        /// <summary>
        /// This and the controls below are assigned by AssignReferences from the
        /// PlayerStatisticsTile content and stay null until it runs.
        /// </summary>
        private Panel playerPicture;
        private Label rankLabel;
        private Label winLabel;
        private Label loseLabel;
        private Label drawLabel;
        private Label fameAmountLabel;
        private Panel fameIcon;
        private Label descriptiveLabelFame;
        private Label playerLevelLabel;
        private Label defLevelLabel;
        private Label hintLabel;
        /// <summary>
        /// Backing field for ShowRankScores; the setter also changes label visibility, so this
        /// cannot be an auto-property.
        /// </summary>
        private bool showRankScores;
        /// <summary>
        /// Shown in rankLabel on refresh and passed on to the details popup.
        /// </summary>
        public int Rank { get; set; }
        /// <summary>
        /// When true, Refresh shows player.SocialModePotions with a heart icon in place of the own
        /// ladder player's fame points.
        /// </summary>
        public bool DefensePotions { get; set; }

        /// <summary>
        /// The setter also sets the visibility of the rank, win, lose and draw labels. Refresh
        /// later sets win, lose and draw visibility again from ShowHintLabel, so after a refresh
        /// only rankLabel still follows this value.
        /// </summary>
        public bool ShowRankScores
        {
            set
            {
                showRankScores = value;
                rankLabel.Visible = value;
                winLabel.Visible = value;
                loseLabel.Visible = value;
                drawLabel.Visible = value;
            }
            get { return showRankScores; }
        }

        /// <summary>
        /// When true, Refresh puts the level in parentheses after the name in the title, for
        /// example level 12 gives "Name (12)".
        /// </summary>
        public bool ShowPlayerLevel { get; set; }
        /// <summary>
        /// When true, Refresh shows the test-defense hint text and hides the win, draw and loss
        /// counts.
        /// </summary>
        public bool ShowHintLabel { get; set; }

        public SocialPlayerTile()
            : this(false)
        {
        }

        /// <summary>
        /// Selects the PlayerStatisticsTile layout, turns off the base details button and starts
        /// with both the level and the hint hidden.
        /// </summary>
        public SocialPlayerTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "PlayerStatisticsTile";
            showDetailsButton = false;

            ShowPlayerLevel = false;
            ShowHintLabel = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            playerPicture = GetChild<Panel>("PlayerPicture", true);
            // The arrow is looked up only to hide it; no field keeps it.
            var arrowPicture = GetChild<Panel>("ArrowPicture", true);
            arrowPicture.Visible = false;
            rankLabel = GetChild<Label>("RankNumber", true);
            winLabel = GetChild<Label>("WinLabel", true);
            loseLabel = GetChild<Label>("LooseLabel", true);
            drawLabel = GetChild<Label>("DrawLabel", true);
            fameAmountLabel = GetChild<Label>("FameNumber", true);
            fameIcon = GetChild<Panel>("FameIcon", true);
            descriptiveLabelFame = GetChild<Label>("FameLabel", true);
            playerLevelLabel = GetChild<Label>("PlayerLevel", true);
            defLevelLabel = GetChild<Label>("DefenseLevel", true);
            hintLabel = GetChild<Label>("HintLabel", true);
        }

        public override void Refresh()
        {
            base.Refresh();
            // Read once here for the fame points; the picture lookups below read
            // rootScene.LadderContainer.OwnLadderPlayer again.
            var ownLadderPlayer = rootScene.LadderContainer.OwnLadderPlayer;

            DefaultMaterial.BlendColor = TileColor_DarkBlue;

            // The shape data supplies the second title line: the localization key is "shape_name_"
            // plus the lower-cased name of shapeData.Type.
            ShapeData shapeData = ShapeManager.Instance.GetShapeData(player.ShapeId);

            playerLevelLabel.Text = player.Level.ToString();
            defLevelLabel.Text = player.DefenseLevel.ToString();

            if (ShowPlayerLevel)
            {
                titleLabel.Text = player.Name + " (" + player.Level.ToString() + ")" + "\\n" + Localization.Get("shape_name_" + shapeData.Type.ToString().ToLower());
            }
            else
            {
                titleLabel.Text = player.Name + "\\n" + Localization.Get("shape_name_" + shapeData.Type.ToString().ToLower());
            }

            rankLabel.Text = "##" + Rank;

            // With no profile picture available, the material name is built from the skin name.
            // For example, a Shape value of 6 reads as SkinId.Viking and gives "HeroVikingFace",
            // while a value outside the SkinId range prints as its number, such as "Hero12Face".
            // The picture data and shape come from the own ladder player, not from the tile's
            // player.
            if (!rootScene.ProfilePictureManager.ProfilePictureAvailable(rootScene.LadderContainer.OwnLadderPlayer.PictureData))
            {
                playerPicture.DefaultMaterial.Name = "Hero" + ((SkinId)((byte)rootScene.LadderContainer.OwnLadderPlayer.Shape)).ToString() + "Face";
            }
            else
            {
                playerPicture.DefaultMaterial.Name = rootScene.ProfilePictureManager.GetPictureMaterialName(rootScene.LadderContainer.OwnLadderPlayer.PictureData);
            }

            // The hint and the league counts share the same space, so exactly one of the two is
            // visible after each refresh.
            if (ShowHintLabel)
            {
                hintLabel.Visible = true;
                winLabel.Visible = false;
                drawLabel.Visible = false;
                loseLabel.Visible = false;
                hintLabel.Text = Localization.Get("tilecontent_social_testdefense_hint");
            }
            else
            {
                hintLabel.Visible = false;
                winLabel.Visible = true;
                drawLabel.Visible = true;
                loseLabel.Visible = true;
                // The counts come from LadderContainer.OwnPlayer, not from the tile's player.
                winLabel.Text = rootScene.LadderContainer.OwnPlayer.LeagueWins.ToString();
                drawLabel.Text = rootScene.LadderContainer.OwnPlayer.LeagueDraws.ToString();
                loseLabel.Text = rootScene.LadderContainer.OwnPlayer.LeagueLosses.ToString();
            }

            // Both branches set the icon material, so a reused tile never keeps the other mode's
            // icon; the fame caption is hidden in potion mode.
            if (DefensePotions)
            {
                fameAmountLabel.Text = ValueHelper.GetValue(player.SocialModePotions, 2);
                fameIcon.DefaultMaterial.Name = "MiniHeart";
                descriptiveLabelFame.Visible = false;
            }
            else
            {
                fameAmountLabel.Text = ValueHelper.GetValue(ownLadderPlayer.Points, 2);
                fameIcon.DefaultMaterial.Name = "MiniFame";
                descriptiveLabelFame.Visible = true;
                descriptiveLabelFame.Text = Localization.Get("tile_fame");
            }
        }

        /// <summary>
        /// Gets the skin preview popup instance and sets it up completely before
        /// base.OnOpenDetailsPopup is called: the preview skin, the social player, the header and
        /// the rank.
        /// </summary>
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            detailsPopup = rootScene.GetUIInstance<SocialPlayerSkinPreviewPopup>();
            var skinPopup = detailsPopup as SocialPlayerSkinPreviewPopup;
            // EquippedSkin.Id is narrowed to a byte and read as SkinId, so an Id of 7 previews the
            // Gladiator skin.
            skinPopup.PreviewSkin = BasePlayerSkin.Create((SkinId)(byte)player.EquippedSkin.Id);
            skinPopup.SocialPlayer = rootScene.LadderContainer.OwnLadderPlayer;
            // The header is the localized own-player heading followed by the name and the level,
            // for example "... Name (12)".
            skinPopup.HeaderText = Localization.Get("tilehead_social_own_player") + " " + player.Name + " (" + player.Level.ToString() + ")";
            skinPopup.Rank = Rank;
            base.OnOpenDetailsPopup(sender);
        }
    }

    #endregion classes

    #region challenge

    /// <summary>
    /// This tile shows details about a survival challenge.
    /// </summary>
    [UICache]
    [HideFromEditor]
    public class SurvivalChallengeTile : PlayTile
    {
        private Button gameModeButtonLeft;
        private Button gameModeButtonRight;
        private Button difficultyButtonLeft;
        private Button difficultyButtonRight;
        private Label difficultyLabel;
        private Label difficultyWordLabel;
        private Panel gameModePanel;
        private Panel levelPanel;
        private Panel unlockPanel;
        private Label unlockLabel;
        private Panel unlockSoulIcon;
        private Panel pricePanel;
        private Panel priceSoulPanel;
        private Panel goldIconPanel;
        private Label goldPriceLabel;
        private Label soulPriceLabel;
        private Label rewardTextLabel;
        private Label rewardAndLabel;
        private Panel rewardXPIconPanel;
        private Panel rewardSoulIconPanel;
        private Panel goldMemberPanel;
        private Panel lockPanel;
        private Panel lockIcon;
        private Label lockLabel;
        private Label additionalLabel;
        /// <summary>
        /// Must be set before Refresh; the location, the hero face and the unit level shown all
        /// come from it.
        /// </summary>
        public SurvivalMatchData ChallengeData { get; set; }
        /// <summary>
        /// Chooses between two displays in Refresh: the challenger's hero face when true, or a
        /// generic survival title and picture when false.
        /// </summary>
        public bool ShowLocation { get; set; }


        public SurvivalChallengeTile()
            : this(false)
        {
        }

        /// <summary>
        /// Uses the LocationTile layout and marks the tile as a social level.
        /// </summary>
        public SurvivalChallengeTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "LocationTile";
            this.LevelType = LevelType.Social;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            // The mode and difficulty arrow buttons are looked up only so they can be hidden; this
            // tile has no browsing.
            gameModeButtonLeft = GetChild<Button>("GameModeLeft", true);
            gameModeButtonLeft.Visible = false;

            gameModeButtonRight = GetChild<Button>("GameModeRight", true);
            gameModeButtonRight.Visible = false;

            difficultyButtonLeft = GetChild<Button>("LevelLeft", true);
            difficultyButtonLeft.Visible = false;

            difficultyButtonRight = GetChild<Button>("LevelRight", true);
            difficultyButtonRight.Visible = false;

            difficultyLabel = GetChild<Label>("LevelLabel", true);

            unlockPanel = GetChild<Panel>("UnlockPanel", true);
            unlockLabel = GetChild<Label>("UnlockLabel", true);
            unlockSoulIcon = GetChild<Panel>("SoulIcon2", true);

            // These two fields are assigned here but declared in a base class.
            soulRewardPanel = GetChild<Panel>("RewardPanel", true);
            soulRewardLabel = GetChild<Label>("SoulPrice", true);

            pricePanel = GetChild<Panel>("PricePanel", true);
            // The layout may lack a PricePanel, so every use of it is null-guarded, including the
            // soul price lookup below.
            if (pricePanel != null)
            {
                pricePanel.Visible = false;
            }

            priceSoulPanel = GetChild<Panel>("SoulPanel", true);
            goldPriceLabel = GetChild<Label>("GoldPrice", true);
            goldIconPanel = GetChild<Panel>("GoldIcon", true);

            if (pricePanel != null)
            {
                // Searched inside pricePanel, so this finds that panel's SoulPrice rather than the
                // tile-level one.
                soulPriceLabel = pricePanel.GetChild<Label>("SoulPrice", true);
            }

            gameModePanel = GetChild<Panel>("GameModePanel", true);
            levelPanel = GetChild<Panel>("LevelPanel", true);

            // Same lookup name as soulRewardLabel above, so hiding this hides the label that the
            // lookup returns.
            rewardTextLabel = GetChild<Label>("SoulPrice", true);
            rewardTextLabel.Visible = false;

            rewardAndLabel = GetChild<Label>("AndLabel", true);

            if (rewardAndLabel != null)
            {
                rewardAndLabel.Visible = false;
            }

            rewardXPIconPanel = GetChild<Panel>("XPIcon", true);
            if (rewardXPIconPanel != null)
            {
                rewardXPIconPanel.Visible = false;
            }
            rewardSoulIconPanel = GetChild<Panel>("SoulIcon", true);

            difficultyWordLabel = GetChild<Label>("DiffLabel", true);

            lockPanel = GetChild<Panel>("LockedPanel", true);
            lockIcon = GetChild<Panel>("LockedIcon", true);
            lockLabel = GetChild<Label>("LockedLabel", true);

            // The lock display is hidden here and never shown again in this class.
            lockPanel.Visible = false;
            lockIcon.Visible = false;
            lockLabel.Visible = false;

            goldMemberPanel = GetChild<Panel>("GoldmemberPanel", true);
            goldMemberPanel.Visible = false;

            additionalLabel = GetChild<Label>("AdditionalLabel", true);
        }

        public override void Refresh()
        {
            // LocationId and LevelId (the game mode) must be set before base.Refresh so the base tile renders
            // this challenge's location and survival mode.
            this.LocationId = ChallengeData.LocationId;
            // The game mode is fixed to Survival (6) for every challenge.
            this.LevelId = (int)GameMode.Survival;
            
            base.Refresh();
            
            // Hide whatever base.Refresh left visible that this tile does not use. The mode panel
            // is reset on each refresh so that it shows only when the branch below turns it on.
            difficultyLabel.Visible = false;
            rewardSoulIconPanel.Visible = false;

            levelPanel.Visible = false;

            gameModeButtonRight.Visible = false;
            gameModeButtonLeft.Visible = false;
            gameModePanel.Visible = false;
            
            // Showing the hero face needs a character level other than 0; with level 0 the mode
            // panel stays hidden.
            if (this.ShowLocation)
            {
                if (ChallengeData.PlayerCharacterLevel != 0)
                {
                    gameModePanel.Visible = true;
                    // The shape id is read as SkinId and its name is concatenated, so a shape id
                    // of 3 gives "HeroGoldFace".
                    gameModePicturePanel.DefaultMaterial.Name = "Hero" + ((SkinId)((byte)ChallengeData.PlayerCharacterShapeId)) + "Face";
                }
            }
            else
            {
                // Without location display, the generic survival title and the SurviveMode picture
                // replace the location's.
                this.Title = Localization.Get("gamemode_survival");
                locationPicturePanel.DefaultMaterial.Name = "SurviveMode";
            }

            // Shown on every refresh, right-aligned, as the localized level word followed by ": "
            // and InitialUnitLevel, for example ": 5".
            additionalLabel.Visible = true;
            additionalLabel.TextHorizontalAlignment = Delta.UserInterface.LayoutProperties.HorizontalAlignmentType.Right;
            additionalLabel.Text = Localization.Get("stats_level") + ": " + ChallengeData.InitialUnitLevel;
        }
    }

    #endregion challenge
}
