/*
 * Shows a souls reward as a tile, either as a daily quest reward or as a level result with extra
 * left and right labels. Refresh sets the title, visible labels, tint and path line from
 * IsDailyQuestReward, GreyscaleOnly, Claimed and PathLayout, and calls the base Refresh last. Tick
 * keeps both amount labels equal to the current value of StatPackageSouls, falling back to "0". It
 * also plays a count-up sound the first time a value is shown on a rewarding tile.
 */
namespace Soulcraft.UI.Tiles
{
    using Soulcraft.Engine;
    using Soulcraft.UI.Scenes;
    using Soulcraft.UI.Scenes.Tiles;

    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.UserInterface.Materials;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Scenes.Popups.Game;

    [UICache]
    [HideFromEditor]
    public class BonusSoulsTile : BaseTile
    {
        public const float MaxTickTime = 1.25f;

        /// <summary>
        /// Read on every Tick; while null, both amount labels show "0".
        /// </summary>
        public PlayerStatPackage StatPackageSouls { get; set; }

        /// <summary>
        /// When set, Tick still shows the amounts but skips the count-up sound.
        /// </summary>
        public bool IsNoRewardingTile { get; set; }
        public bool IsDailyQuestReward { get; set; }

        public PlayTile.PathLayoutType PathLayout { get; set; }
        /// <summary>
        /// Read only for daily quest rewards that are not greyscale, where it switches the tint to
        /// dark blue and shows the claimed badge.
        /// </summary>
        public bool Claimed { get; set; }

        private Label levelGoldLabel;
        private Label totalGoldLabel;
        private Panel chestPicture;
        /// <summary>
        /// Nothing here clears it, so the sound plays at most once per tile instance.
        /// </summary>
        private bool soundPlayed;

        private Label leftLabel;

        private Panel equippedPanel;
        private Panel equippedIconPanel;
        private Label equippedLabel;

        private Panel locationPanel;

        private Label bonusLabel;

        private Panel pathPanel;

        public BonusSoulsTile()
            : this(false) { }

        public BonusSoulsTile(bool constructFromContent) 
            : base(constructFromContent) 
        {
            contentName = "GoldRewardTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            this.levelGoldLabel = this.GetChild<Label>("ChestAmount");
            this.totalGoldLabel = this.GetChild<Label>("RightLabel");
            this.leftLabel = this.GetChild<Label>("LeftLabel");

            this.equippedPanel = this.GetChild<Panel>("EquippedPanel");
            this.equippedIconPanel = this.GetChild<Panel>("EquippedIcon");
            this.equippedLabel = this.GetChild<Label>("EquippedLabel");

            this.locationPanel = this.GetChild<Panel>("LocationPicture");

            this.chestPicture = this.GetChild<Panel>("ChestPicture");
            // The chest picture is hidden here, and nothing in this tile shows it again.
            if (chestPicture != null) { chestPicture.Visible = false; }

            this.bonusLabel = this.GetChild<Label>("BonusLabel");

            pathPanel = this.GetChild<Panel>("PathPanel");
        }

        public override void Refresh()
        {
            if (IsDailyQuestReward) { this.Title = Localization.Get("tilehead_daily_reward"); }
            else { this.Title = Localization.Get("tilehead_souls"); }

            // A daily reward shows a single amount with a "souls" caption and hides the left and
            // right labels; other tiles show those labels and hide the caption.
            if (IsDailyQuestReward)
            {
                this.locationPanel.DefaultMaterial.Name = "ResultSouls";

                this.bonusLabel.Text = Localization.Get("souls");

                this.totalGoldLabel.Visible = false;
                this.leftLabel.Visible = false;
                this.bonusLabel.Visible = true;

                // Greyscale takes precedence over Claimed, so a greyed daily reward never shows
                // the claimed badge.
                if (GreyscaleOnly)
                {
                    this.levelGoldLabel.FontColor = Color.Grey;
                    this.bonusLabel.FontColor = Color.Grey;
                    this.DefaultMaterial.BlendColor = GreyScaleColor;
                    this.ActiveMaterial.BlendColor = GreyScaleColor;

                    this.locationPanel.DefaultMaterial.BlendColor = GreyScaleColor;
                    this.equippedPanel.Visible = false;
                }
                else
                {
                    this.levelGoldLabel.FontColor = FontColor_Souls;
                    this.bonusLabel.FontColor = FontColor_Souls;
                    this.ActiveMaterial.BlendColor = FontColor_Souls;

                    this.locationPanel.DefaultMaterial.BlendColor = Color.White;

                    if (Claimed)
                    {
                        this.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkBlue;
                        this.equippedPanel.Visible = true;
                        this.equippedIconPanel.DefaultMaterial.Name = "MiniOwned";
                        this.equippedLabel.Text = Localization.Get("tilestate_claimed");
                    }
                    else
                    {
                        // An unclaimed reward takes the souls colour as its tint for both the
                        // default and the active material.
                        this.DefaultMaterial.BlendColor = FontColor_Souls;
                        this.equippedPanel.Visible = false;
                    }
                }
            }
            else
            {
                this.locationPanel.DefaultMaterial.Name = "ResultSouls";

                this.totalGoldLabel.Visible = true;
                this.leftLabel.Visible = true;
                // The badge stays hidden outside daily rewards, and Claimed is not read on this
                // branch.
                this.equippedPanel.Visible = false;

                this.bonusLabel.Visible = false;
            }
            
            if (pathPanel != null)
            {
                // Reset to visible first, so a tile that earlier had PathLayout None shows its
                // line again once the layout changes.
                pathPanel.Visible = true;

                switch (PathLayout)
                {
                    case PlayTile.PathLayoutType.Start:
                        pathPanel.DefaultMaterial.Name = "TilePaperLineRight";
                        break;
                    case PlayTile.PathLayoutType.Connector:
                        pathPanel.DefaultMaterial.Name = "TilePaperLineMid";
                        break;
                    case PlayTile.PathLayoutType.End:
                        pathPanel.DefaultMaterial.Name = "TilePaperLineLeft";
                        break;
                    case PlayTile.PathLayoutType.None:
                        pathPanel.Visible = false;
                        break;
                }
            }

            // Called after this tile's own settings, whereas the other tiles here call it first.
            base.Refresh();
        }

        /// <summary>
        /// Updates the counting value while also playing a sound once it starts.
        /// </summary>
        protected override void Tick()
        {
            base.Tick();

            if (StatPackageSouls != null)
            {
                this.levelGoldLabel.Text = StatPackageSouls.Current.ToString();
                this.totalGoldLabel.Text = StatPackageSouls.Current.ToString();

                // The sound waits for the first Tick that has a stat package and then plays only
                // on rewarding tiles.
                if (!soundPlayed && !IsNoRewardingTile)
                {
                    soundPlayed = true;
                    Sound.Play("result_XPcountup");
                }
            }
            else
            {
                this.levelGoldLabel.Text = "0";
                this.totalGoldLabel.Text = "0";
            }
        }
    }
}
