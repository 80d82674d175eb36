/*
 * Shows one step of a challenge path as a campaign tile and opens its location details. Setting
 * QuestData copies the game mode, difficulty, enemy level and location onto the PlayTile
 * properties, which Refresh and the details popup then read. Refresh sets the tint from State and
 * GreyscaleOnly, picks the path line material from PathLayout and fills the difficulty and game
 * mode labels. Opening the details builds a second, path-less copy of the tile and hands it, with
 * composed texts, to the LocationDetailPopup fetched in InitializeCustomElements. UpdateControl
 * sizes the four edge glows while the tile is active and animates the head panel's scale when
 * ShowHead is set.
 */
namespace Soulcraft.UI.Tiles
{
    using Soulcraft.Engine;
    using Soulcraft.Campaign.Bet;
    using Soulcraft.Helpers;
    using Soulcraft.Level;
    using Soulcraft.UI.Scenes;
    using Soulcraft.UI.Scenes.Popups.Menu;
    using Soulcraft.UI.Scenes.Tiles;

    using BralaVan;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.UserInterface.Materials;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using RandomHelper = Soulcraft.Helpers.RandomHelper;

    [UICache]
    [HideFromEditor]
    public class BetQuestTile : PlayTile
    {
        public BetQuestState State { get; set; }

        private BetQuestData questData;
        public BetQuestData QuestData
        {
            get { return questData; }
            set 
            { 
                questData = value;
                // A null value only clears the stored data; the level fields keep whatever they
                // held before.
                if (questData != null)
                {
                    LevelId = questData.GameModeId;
                    Difficulty = questData.Difficulty;
                    DifficultyLevel = questData.BaseEnemyLevel;
                    LocationId = questData.LocationId;
                }
            }
        }

        /// <summary>
        /// Fractions of the draw area that size the glows: the horizontal pair spans the full width
        /// and a thin strip of the height, and the vertical pair spans a narrow strip of the width
        /// and most of the height.
        /// </summary>
        public readonly Size relativeHorizontal = new Size(1f,    0.06622f);
        public readonly Size relativeVertical =   new Size(0.14652f, 0.86754f);

        private Button storyDetailButton;
        private Button infoButton;
        private Panel questStatusPanel;
        private Panel pathPanel;
        private Panel headPanel;
        private Material stateSolvedMaterial;

        private Panel gameModePanel;
        private Label difficultyLabel;
        private Label gameModeLabel;

        public bool ShowHead { get; set; }
        public PathLayoutType PathLayout { get; set; }
        public string BackgroundName { get; set; }

        public BetQuestTile()
            : this(false) { }

        public BetQuestTile(bool constructFromContent) 
            : base(constructFromContent) 
        {
            contentName = "CampaignTile";
            LevelType = LevelType.TargasQuest;

            // drawn on top of tile edges
            tileGlowBottom = new Material("TilePaperGlowBottom");
            tileGlowLeft = new Material("TilePaperGlowLeft");
            tileGlowRight = new Material("TilePaperGlowRight");
            tileGlowTop = new Material("TilePaperGlowTop");
            // Goes through the setter; with null it only stores the field and leaves the level
            // fields untouched.
            QuestData = null;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            this.storyDetailButton = GetChild<Button>("StoryDetails");
            // Each lookup is null-checked in case the shared content lacks that control; these
            // parts are hidden for this tile, while the game mode panel below is forced visible.
            if (storyDetailButton != null) { storyDetailButton.Visible = false; }

            this.infoButton = GetChild<Button>("UnlockDetails");
            if (infoButton != null) { infoButton.Visible = false; }

            var rewardPanel = GetChild<Panel>("RewardPanel");
            if (rewardPanel != null) { rewardPanel.Visible = false; }

            var winPanel = GetChild<Panel>("WinPanel");
            if(winPanel != null) { winPanel.Visible = false; }

            this.questStatusPanel = GetChild<Panel>("WinPanel");
            this.pathPanel = GetChild<Panel>("PathPanel");
            this.headPanel = GetChild<Panel>("HeadPanel");
            this.stateSolvedMaterial = new Material("GoldClaimed");

            this.gameModePanel = GetChild<Panel>("GamemodePanel");
            if (gameModePanel != null) { gameModePanel.Visible = true; }

            this.difficultyLabel = GetChild<Label>("DifficultyLabel");
            this.gameModeLabel = GetChild<Label>("GameModeLabel");
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            // detailsPopup must be set here before OnOpenDetailsPopup runs, because that method
            // casts it to LocationDetailPopup.
            detailsPopup = Program.RootScene.GetUIInstance<LocationDetailPopup>();
        }

        public override void Refresh()
        {
            base.Refresh();
            // Reset on every Refresh, so the head stays hidden and the wobble in UpdateControl
            // stays idle unless ShowHead is set again after Refresh.
            ShowHead = false;

            // Only Initial, Available and Won can get the challenge tint, and only when
            // GreyscaleOnly is off; every other state is grey.
            switch (State)
            {
                case BetQuestState.Initial:
                case BetQuestState.Available:
                case BetQuestState.Won:
                    if (!GreyscaleOnly)
                    {
                        DefaultMaterial.BlendColor = TileColor_TargasColor;
                    }
                    else
                    {
                        DefaultMaterial.BlendColor = GreyScaleColor;
                    }
                    break;
                default:
                    DefaultMaterial.BlendColor = GreyScaleColor;
                    break;
            }
            
            headPanel.Visible = ShowHead;

            if (pathPanel != null)
            {
                switch (PathLayout)
                {
                    case PathLayoutType.Start:
                        pathPanel.DefaultMaterial.Name = "TilePaperLineStart";
                        break;
                    case PathLayoutType.Connector:
                        // A randomly numbered line variant is chosen on each Refresh, so
                        // refreshing a connector tile can change its look.
                        pathPanel.DefaultMaterial.Name = "TilePaperLine" + (RandomHelper.RandomInt(5) + 1);
                        break;
                    case PathLayoutType.End:
                        pathPanel.DefaultMaterial.Name = "TilePaperLineEnd";
                        break;
                    case PathLayoutType.None:
                        // The panel is hidden here; the other cases leave its visibility as it is.
                        pathPanel.Visible = false;
                        break;
                }
            }

            // All three state materials get the same background texture name.
            this.DefaultMaterial.Name = BackgroundName;
            this.ActiveMaterial.Name = BackgroundName;
            this.DisabledMaterial.Name = BackgroundName;

            difficultyLabel.Text = DifficultyHelper.GetLocalizedDifficulty(this.Difficulty);
            // The level id (a game mode) is cast to the GameMode enum so its member name forms the key,
            // for example "gamemode_" plus the lower-cased name.
            gameModeLabel.Text = Localization.Get("gamemode_" + ((GameMode)LevelId).ToString().ToLower());

            // Greyscale dims every label and both pictures; otherwise the difficulty label takes
            // the colour for its difficulty and the rest turn white.
            if (GreyscaleOnly)
            {
                this.titleLabel.FontColor = Color.Grey;
                this.difficultyLabel.FontColor = Color.Grey;
                this.gameModeLabel.FontColor = Color.Grey;

                this.gameModePicturePanel.DefaultMaterial.BlendColor = GreyScaleColor;
                this.locationPicturePanel.DefaultMaterial.BlendColor = GreyScaleColor;
            }
            else
            {
                this.titleLabel.FontColor = Color.White;
                this.difficultyLabel.FontColor = difficultyLabel.FontColor = DifficultyHelper.GetDifficultyColor(Difficulty);
                this.gameModeLabel.FontColor = Color.White;

                this.gameModePicturePanel.DefaultMaterial.BlendColor = Color.White;
                this.locationPicturePanel.DefaultMaterial.BlendColor = Color.White;
            }
        }

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // The popup shows a separate copy, so this tile's own state and path line stay
            // untouched; PathLayout None hides the copy's path line.
            var card = rootScene.GetClonedTile<BetQuestTile>();
            card.GreyscaleOnly = GreyscaleOnly;
            card.QuestData = QuestData;
            card.State = State;
            card.PathLayout = PathLayoutType.None;
            card.BackgroundName = BackgroundName;
            card.Refresh();

            // The location and level names serve as localization keys and as prefixes for their
            // "_desc" keys.
            MetaLevel levelData = MetaLevelData.Get(LocationId, LevelId);
            MetaLocation locationData = MetaLevelData.Get(LocationId);
            LocationDetailPopup popup = detailsPopup as LocationDetailPopup;
            popup.HeaderText = Localization.Get(levelData.Name);
            // The C# literal "\\n\\n" holds a backslash and an n twice, not newline characters.
            // The difficulty key is one-based: a Difficulty whose value is 0 selects
            // "difficulty1_desc".
            popup.DetailText =
                Localization.Get(locationData.Name + "_desc")
                + "\\n\\n" +
                Localization.Get(levelData.Name + "_desc")
                + "\\n\\n" +
                Localization.Get("difficulty" + ((int)Difficulty + 1) + "_desc");

            ((detailsPopup as LocationDetailPopup)).LeftCard = card;
            // The base call comes last, after the popup and its card are filled.
            base.OnOpenDetailsPopup(sender);
        }

        private bool scaleUp;
        private float wobbleScale;
        
        protected override void UpdateControl()
        {
            base.UpdateControl();

            // Example: a 0.3 by 0.4 draw area gives horizontal glows 0.3 wide and about 0.0265
            // high, each grown by 0.0096. The bottom glow starts at Bottom minus that height, and
            // the top glow starts 0.006 above Top. The vertical glows are about 0.044 wide and
            // 0.347 high and are centred vertically.
            if (Active && !SuppressActiveBorder)
            {
                float w = DrawArea.Width * relativeHorizontal.Width;
                float h = DrawArea.Height * relativeHorizontal.Height;
                // Both factors are zero, so the frame offset is always empty while the border
                // shows.
                frameOffset = new Size(0*DrawArea.Width, 0*DrawArea.Height);

                glowBottomDrawArea = new Rectangle(
                    DrawArea.Center.X - w * 0.5f  - 0.0036f,
                    DrawArea.Bottom - h,
                    w             + 0.0096f,
                    h             + 0.0096f);

                glowTopDrawArea = new Rectangle(
                    DrawArea.Center.X - w * 0.5f  - 0.0036f,
                    DrawArea.Top      - 0.0060f,
                    w             + 0.0096f,
                    h             + 0.0060f);

                w = DrawArea.Width * relativeVertical.Width;
                h = DrawArea.Height * relativeVertical.Height;
                glowLeftDrawArea = new Rectangle(
                    DrawArea.Left  - 0.0048f,
                    DrawArea.Center.Y - h * 0.5f,
                    w             + 0.0048f,
                    h);

                glowRightDrawArea = new Rectangle(
                    DrawArea.Right - w    + 0.0024f,              
                    DrawArea.Center.Y - h * 0.5f,
                    w             + 0.0048f,
                    h);
            }

            // wobbleScale moves by Time.Delta times 270 on each update, is clamped at 0 and 360,
            // and reverses direction at each end.
            if (ShowHead)
            {
                if (scaleUp) { wobbleScale += Time.Delta * 270.0f; }
                else { wobbleScale -= Time.Delta * 270.0f; }

                if (wobbleScale > 360.0f)
                {
                    wobbleScale = 360.0f;
                    scaleUp = false;
                }
                else if(wobbleScale < 0.0f)
                {
                    wobbleScale = 0.0f;
                    scaleUp = true;
                }

                // The absolute sine lies between 0 and 1, so the scale stays between 0.83 and
                // about 0.913 (0.83 plus 1/12).
                headPanel.Scale = MathHelper.Abs(MathHelper.Sin(wobbleScale)) / 12.0f + 0.83f;

            }
        }
    }
}
