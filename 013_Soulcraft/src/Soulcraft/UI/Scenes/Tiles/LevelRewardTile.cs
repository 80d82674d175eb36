/*
 * Shows the rewards of a finished level: base souls, XP, a difficulty bonus, gold-member souls and
 * the play time. AssignReferences looks up the child controls, and both Refresh and Tick use those
 * fields, so it has to run first. Refresh sets the parts that do not change while the tile is
 * shown: the title with the localized difficulty, the colours, the icons, the bonus percentage and
 * the time. Tick rewrites the four amount labels from the Current value of each PlayerStatPackage,
 * so the numbers follow however those packages change over time. Tick also plays the XP count-up
 * sound once.
 */
using System;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Engine;
using Soulcraft.UI.Scenes.Popups.Game;

namespace Soulcraft.UI.Scenes.Tiles
{
    [UICache]
    public class LevelRewardTile : BaseTile
    {
        /// <summary>
        /// Only GiveUp and Surrender change anything in Refresh (they grey the soul amount); Win
        /// and Defeat keep the default colours.
        /// </summary>
        public enum RewardStyleType
        {
            Win,
            Defeat,
            GiveUp,
            Surrender
        }
        /// <summary>
        /// Tick reads these four packages every tick, and any of them left null is shown as "0".
        /// </summary>
        public PlayerStatPackage StatPackXP { get; set; }
        public PlayerStatPackage StatPackBaseSouls { get; set; }
        public PlayerStatPackage StatPackDifficultyBonus { get; set; }
        public PlayerStatPackage StatPackGoldmemberSouls { get; set; }

        public DifficultyType RewardDifficulty { get; set; }
        /// <summary>
        /// Given in seconds and shown through the TimeSpan format "mm:ss", which has no hours
        /// field, so 3725 seconds reads "02:05".
        /// </summary>
        public long PlayTime { get; set; }

        private Label soulAmountLabel;
        private Label xpAmountLabel;
        private Panel difficultyPanel;
        private Label difficultyValueLabel;
        private Label bonusAmountLabel;
        private Panel bonusIconPanel;
        private Label goldmemberLabel;
        private Label goldmemberBonusLabel;
        private Panel goldmemberIcon;
        private Label timeLabel;
        private Label timeValueLabel;
        public RewardStyleType Style { get; set; }
        public bool IsGoldMember { get; set; }

        /// <summary>
        /// Nothing here resets it to false, so each tile instance plays the count-up sound at most
        /// once.
        /// </summary>
        private bool soundPlayed;

        public LevelRewardTile() : this(false) { }

        public LevelRewardTile(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "DetailedRewardTile";

            soundPlayed = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            soulAmountLabel = GetChild<Label>("SoulAmount");
            xpAmountLabel = GetChild<Label>("XPAmount");
            difficultyPanel = GetChild<Panel>("BSDifficultyPicture");
            difficultyValueLabel = GetChild<Label>("BSPercent");
            bonusAmountLabel = GetChild<Label>("BSAmount");
            bonusIconPanel = GetChild<Panel>("BSPicture");
            goldmemberLabel = GetChild<Label>("GMLabel");
            goldmemberBonusLabel = GetChild<Label>("GMAmount");
            goldmemberIcon = GetChild<Panel>("GMPicture");
            timeLabel = GetChild<Label>("LeftLabel");
            timeValueLabel = GetChild<Label>("RightLabel");
        }

        public override void Refresh()
        {
            base.Refresh();

            Color difficultyColoer = DifficultyHelper.GetDifficultyColor(RewardDifficulty);

            // Tutorial maps to the key "difficulty0" and any other value maps to its integer value
            // plus one, so a difficulty whose value is 1 reads "difficulty2".
            string difficultyText = Localization.Get("difficulty" + (RewardDifficulty == DifficultyType.Tutorial ? 0 : ((int)RewardDifficulty) + 1));

            // In C# source "\\n" is a backslash followed by the letter n, not a newline character;
            // the localized difficulty follows it in parentheses.
            Title = Localization.Get("tilehead_level_reward") + "\\n(" + difficultyText + ")";
            titleLabel.FontColor = difficultyColoer;

            soulAmountLabel.FontColor = FontColor_Souls;

            difficultyPanel.DefaultMaterial.BlendColor = difficultyColoer;

            // The bonus scale minus one, times 100, is cast to int, which truncates toward zero: a
            // scale of 1.25 shows "+25%" and 1.259 also shows "+25%".
            difficultyValueLabel.Text = "+" + ((int)((MetaLevelData.GetLevelBonusScale(RewardDifficulty) - 1) * 100)).ToString() + "%";
            // Only the Xp bonus selection uses XP colours and the XP icon; every other selection
            // type falls to the soul styling.
            if (rootScene.Player.CustomBonusSelectionType == RewardType.Xp)
            {
                difficultyValueLabel.FontColor = FontColor_XP;
                bonusAmountLabel.FontColor = FontColor_XP;
                bonusIconPanel.DefaultMaterial.Name = "MiniXP";
            }
            else
            {
                difficultyValueLabel.FontColor = FontColor_Souls;
                bonusAmountLabel.FontColor = FontColor_Souls;
                bonusIconPanel.DefaultMaterial.Name = "MiniBonussoul";
            }
            goldmemberLabel.Text = Localization.Get("goldmember");
            // A player who is not a gold member sees the label, amount and icon in grey or the
            // "No" variant, so the row still shows what was missed.
            goldmemberLabel.FontColor = this.IsGoldMember ? Color.Gold : Color.Grey;
            goldmemberBonusLabel.FontColor = this.IsGoldMember ? FontColor_Souls : Color.Grey;
            goldmemberIcon.DefaultMaterial.Name = this.IsGoldMember ? "MiniGoldmembersoul" : "MiniGoldmembersoulNo";
            timeLabel.Text = Localization.Get("tilecontent_time");
            timeValueLabel.Text = String.Format("{0:mm\\:ss}", TimeSpan.FromSeconds(PlayTime));

            DefaultMaterial.BlendColor = TileColor_DarkGreen;
            // This runs after the soul colour was set earlier in Refresh, so for GiveUp and
            // Surrender the grey replaces it.
            switch (Style)
            {
                case RewardStyleType.GiveUp:
                case RewardStyleType.Surrender:
                    soulAmountLabel.FontColor = Color.Grey;
                    break;
            }
        }

        protected override void Tick()
        {
            base.Tick();

            if (StatPackXP != null)
            {
                xpAmountLabel.Text = StatPackXP.Current.ToString();

                // The flag is set before Sound.Play, so later ticks skip the sound even while the
                // XP count keeps updating.
                if (!soundPlayed)
                {
                    soundPlayed = true;
                    Sound.Play("result_XPcountup");
                }
            }
            else
            {
                xpAmountLabel.Text = "0";
            }

            if (StatPackBaseSouls != null)
            {
                soulAmountLabel.Text = StatPackBaseSouls.Current.ToString();
            }
            else
            {
                soulAmountLabel.Text = "0";
            }

            if (StatPackDifficultyBonus != null)
            {
                bonusAmountLabel.Text = StatPackDifficultyBonus.Current.ToString();
            }
            else
            {
                bonusAmountLabel.Text = "0";
            }
            if (StatPackGoldmemberSouls != null)
            {
                goldmemberBonusLabel.Text = StatPackGoldmemberSouls.Current.ToString();
            }
            else
            {
                goldmemberBonusLabel.Text = "0";
            }
        }
    }
}
