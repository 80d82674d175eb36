/*
 * Shows one league opponent, or an empty defense slot, as a tile. Setting SocialPlayer calls
 * Refresh, which fills the labels and picture, works out the challenge outcome from the ladder
 * events held by the root scene, and uses that outcome to pick the tile tint and the result icon.
 * AssignReferences must run before Refresh, Rank or ShowRankAndChange, because all three write to
 * child controls that only AssignReferences looks up. ShowEstimateFameGain is a separate call that
 * replaces the fame text with a reward estimate, and a later Refresh overwrites it.
 */
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.I18n;
using Soulcraft.Skills.Shapes;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Helpers;
using Delta.Utilities.Helpers;
using Soulcraft.Social.LadderSystem;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class SocialLeagueEnemyTile : BaseTile
    {
        /// <summary>
        /// Material put on the picture panel when the tile has no player.
        /// </summary>
        public const string EmptyEnemyMaterialName = "SocialNopic";

        /// <summary>
        /// Arrow material names, not read by any member of this class.
        /// </summary>
        private const string ArrowAscend = "Itemarrow02";
        private const string ArrowNeutral = "Itemarrow05";
        private const string ArrowDescend = "Itemarrow07";

        public SocialLeagueEnemyTile() : this(false)
        {
        }
        /// <summary>
        /// Score starts at -1 so that Refresh shows the player's ScoreFromChallenge until a caller
        /// sets its own score. The other flags start off, so the title shows no level and the fame
        /// area shows fame rather than health buffs.
        /// </summary>
        public SocialLeagueEnemyTile(bool constructFromContent) : base(constructFromContent)
        {
            // Layout content whose child controls AssignReferences looks up by name.
            this.contentName = "DuelTile";

            Score = -1;
            this.showDetailsButton = false;
            ShowPlayerLevel = false;
            ShowHealthBuffsForFame = false;
        }

        private int rank;

        public int Rank
        {
            get { return rank; }
            // The label gets two hash characters before the number, so rank 3 shows as "##3". This
            // writes to rankLabel, so AssignReferences must have run first.
            set 
            { 
                rank = value;
                this.rankLabel.Text = "##" + rank;
            }
        }

        private LadderPlayer socialEnemy;

        public LadderPlayer SocialPlayer
        {
            get { return socialEnemy; }
            // Every assignment, including null or the same player again, rebuilds the tile through
            // Refresh.
            set
            {
                socialEnemy = value;
                this.Refresh();
            }
        }

        private bool showRanks = false;

        public bool HasBeenAttacked
        {
            // True for any result other than NotChallenged, DefenseLost and DefenseWon. In
            // GetActualResult those other results only come from the own player's attack on this
            // opponent, from the server or from the local event.
            get 
            {
                return (challengeResult != ChallengeResult.NotChallenged && challengeResult != ChallengeResult.DefenseLost && challengeResult != ChallengeResult.DefenseWon); 
            }
        }

        public ChallengeResult ResultSoFar
        {
            get
            {
                return challengeResult;
            }
        }

        /// <summary>
        /// Set only in SetBlendColorByResult. It stays unchanged when Refresh takes the own-player
        /// branch or has no player.
        /// </summary>
        public bool AlreadyPlayed { get; private set; }

        public bool ShowRankAndChange
        {
            get { return showRanks; }
            // Shows or hides the rank and the whole fame group together. Refresh shows fameIcon
            // again for any non-null player, whatever this flag says.
            set
            {
                this.showRanks = value;
                this.rankLabel.Visible = value;
                this.fameLabel.Visible = value;
                this.fameTextLabel.Visible = value;
                this.fameIcon.Visible = value;
            }
        }

        public bool ShowPlayerLevel { get; set; }

        public int Score { get; set; }

        /// <summary>
        /// Shown in place of fame only when ShowHealthBuffsForFame is set.
        /// </summary>
        public int HealthBuffCount { get; set; }
        public bool ShowHealthBuffsForFame { get; set; }

        private Label rankLabel;

        private Panel picturePanel;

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

        private ChallengeResult challengeResult;

        private Label defenseLabel;

        /// <summary>
        /// Runs the base refresh, then fills the tile for SocialPlayer or clears it to an open
        /// slot. The result must be computed before the tint, AlreadyPlayed and the result icon,
        /// because all three read challengeResult.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            if (SocialPlayer != null)
            {
                this.levelLabel.Text = SocialPlayer.PlayerLevel.ToString();
                this.defLevelLabel.Text = SocialPlayer.DefenseLevel.ToString();
                this.infoPlayerLevelLabel.Text = SocialPlayer.PlayerLevel.ToString();
                defenseLabel.Text = Localization.Get("tab_defense");
                // The modifier is added to the defense caption: 2 gives "+2", -1 gives "-1"
                // through ToString's own sign, and 0 adds nothing.
                int rankMod = SocialPlayer.GetRankModifier();
                if (rankMod > 0)
                {
                    defenseLabel.Text += "+" + rankMod.ToString();
                }
                else if (rankMod < 0)
                {
                    defenseLabel.Text += rankMod.ToString();
                }
                this.infoDefLevelLabel.Text = SocialPlayer.ModifiedDefenseLevelByRank.ToString();

                challengeResult = GetActualResult(SocialPlayer);

                // The own character gets a fixed dark blue tint, and no result tint is applied to
                // it.
                if (SocialPlayer.UserId == rootScene.AccountData.UserId && SocialPlayer.CharacterId == rootScene.Player.PlayerId)
                {
                    this.DefaultMaterial.BlendColor = TileColor_DarkBlue;
                }
                else
                {
                    this.SetBlendColorByResult();
                }

                // Shape is narrowed to a byte before the SkinId conversion. A null shape entry
                // leaves the second title line empty.
                ShapeData shape = ShapeManager.Instance.GetShapeData((SkinId)(byte)SocialPlayer.Shape);

                if (ShowPlayerLevel)
                {
                    // The name line and the localized shape name are joined by a backslash-n
                    // sequence. The level in brackets is added only when ShowPlayerLevel is set.
                    this.Title = SocialPlayer.PlayerName + " (" + SocialPlayer.PlayerLevel + ")\\n" + (shape == null ? "" : Localization.Get("shape_name_" + shape.Type.ToString().ToLower()));
                }
                else
                {
                    this.Title = SocialPlayer.PlayerName + "\\n" + (shape == null ? "" : Localization.Get("shape_name_" + shape.Type.ToString().ToLower()));
                }

                // Without a usable profile picture, the face material is built from the skin name,
                // for example "Hero" + skin + "Face".
                if (!rootScene.ProfilePictureManager.ProfilePictureAvailable(SocialPlayer.PictureData))
                {
                    this.picturePanel.DefaultMaterial.Name = "Hero" + ((SkinId)(byte)SocialPlayer.Shape).ToString() + "Face";
                }
                else
                {
                    this.picturePanel.DefaultMaterial.Name = rootScene.ProfilePictureManager.GetPictureMaterialName(SocialPlayer.PictureData);
                }                               

                // Health-buff mode hides the fame caption and shows the heart with
                // HealthBuffCount. Otherwise the fame points are formatted by ValueHelper.
                if (ShowHealthBuffsForFame)
                {
                    this.fameTextLabel.Visible = false;
                    this.fameLabel.Text = HealthBuffCount.ToString();
                    this.fameIcon.DefaultMaterial.Name = "MiniHeart";
                }
                else
                {
                    this.fameTextLabel.Visible = true;
                    this.fameTextLabel.Text = Localization.Get("tile_fame");
                    this.fameLabel.Text = ValueHelper.GetValue(SocialPlayer.Points, 2);
                    this.fameIcon.DefaultMaterial.Name = "MiniFame";
                }
                // Resets the colours that ShowEstimateFameGain may have turned yellow.
                this.fameLabel.FontColor = Color.White;
                this.fameTextLabel.FontColor = Color.White;

                // A played tile swaps the info block for the result block and shows the fame
                // gained.
                if (AlreadyPlayed)
                {
                    this.infoBlock.Visible = false;
                    this.resultBlock.Visible = true;

                    this.resultIcon.Visible = true;
                    this.resultLabel.Visible = true;

                    this.gainedFameIcon.Visible = true;
                    this.gainedFameLabel.Visible = true;

                    // Any negative Score, including the -1 from the constructor, falls back to the
                    // player's ScoreFromChallenge. A Score of zero or more is shown as given.
                    if (Score < 0)
                    {
                        this.gainedFameLabel.Text = "+" + ValueHelper.GetValue(SocialPlayer.ScoreFromChallenge, 2);
                    }
                    else
                    {
                        this.gainedFameLabel.Text = "+" + ValueHelper.GetValue(Score, 2);
                    }

                    this.UpdateResultIcon();
                }
                else
                {
                    this.resultBlock.Visible = false;
                    this.infoBlock.Visible = true;

                    this.resultIcon.Visible = false;
                    this.resultLabel.Visible = false;

                    this.gainedFameIcon.Visible = false;
                    this.gainedFameLabel.Visible = false;
                }

                this.levelLabel.Visible = true;
                this.defLevelLabel.Visible = true;
                this.fameIcon.Visible = true;

            }
            else
            {
                // Empty slot: white tint, no rank, the "open slot" title set directly on
                // titleLabel, the placeholder picture, and every value control hidden.
                this.DefaultMaterial.BlendColor = Color.White;

                this.rankLabel.Text = "";

                this.titleLabel.Text = Localization.Get("defense_open_slot");

                this.picturePanel.DefaultMaterial.Name = EmptyEnemyMaterialName;

                this.fameLabel.Text = "";
                this.fameTextLabel.Text = "";

                this.resultIcon.Visible = false;
                this.resultLabel.Visible = false;

                this.gainedFameIcon.Visible = false;
                this.gainedFameLabel.Visible = false;

                this.fameIcon.Visible = false;

                this.levelLabel.Visible = false;
                this.defLevelLabel.Visible = false;

                this.infoBlock.Visible = false;
                this.resultBlock.Visible = false;
            }
        }

        /// <summary>
        /// Sets the result icon and text for each outcome. NotChallenged has no case, so the
        /// previous icon and text stay.
        /// </summary>
        private void UpdateResultIcon()
        {
            switch (challengeResult)
            {
                case ChallengeResult.Victory:
                    this.resultIcon.DefaultMaterial.Name = "SocialResultVictory";
                    resultLabel.Text = Localization.Get("tilecontent_league_result_victory");
                    break;
                case ChallengeResult.Defeat:
                    this.resultIcon.DefaultMaterial.Name = "SocialResultDefeat";
                    resultLabel.Text = Localization.Get("tilecontent_league_result_defeat");
                    break;
                case ChallengeResult.Draw:
                    this.resultIcon.DefaultMaterial.Name = "SocialResultDraw";
                    resultLabel.Text = Localization.Get("tilecontent_league_result_draw");
                    break;
                case ChallengeResult.AttackWon:
                    this.resultIcon.DefaultMaterial.Name = "SocialResultAttackwon";
                    resultLabel.Text = Localization.Get("tilecontent_league_result_attack_won");
                    break;
                case ChallengeResult.AttackLost:
                    this.resultIcon.DefaultMaterial.Name = "SocialResultAttacklost";
                    resultLabel.Text = Localization.Get("tilecontent_league_result_attack_lost");
                    break;
                case ChallengeResult.DefenseWon:
                    this.resultIcon.DefaultMaterial.Name = "SocialResultDefensewon";
                    resultLabel.Text = Localization.Get("tilecontent_league_result_defense_won");
                    break;
                case ChallengeResult.DefenseLost:
                    this.resultIcon.DefaultMaterial.Name = "SocialResultDefenselost";
                    resultLabel.Text = Localization.Get("tilecontent_league_result_defense_lost");
                    break;
            }
        }

        private void SetBlendColorByResult()
        {
            // Any recorded outcome counts as played, whether it came from an attack on us or our
            // own attack.
            AlreadyPlayed = (challengeResult != ChallengeResult.NotChallenged);

            // Victory and Defeat get explicit RGB tints. Our won or lost defense gets light green
            // or light red.
            if (challengeResult == ChallengeResult.Victory)
            {
                this.DefaultMaterial.BlendColor = new Color(175f / 255f, 204f / 255f, 204f / 255f, 1f);
            }
            else if (challengeResult == ChallengeResult.Defeat)
            {
                this.DefaultMaterial.BlendColor = new Color(204f / 255f, 191f / 255f, 204f / 255f, 1f);
            }
            else if (challengeResult == ChallengeResult.NotChallenged)
            {
                this.DefaultMaterial.BlendColor = TileColor_Brown;
            }
            else if (challengeResult == ChallengeResult.DefenseLost)
            {
                this.DefaultMaterial.BlendColor = TileColor_LightRed; 
            }
            else if (challengeResult == ChallengeResult.DefenseWon)
            {
                this.DefaultMaterial.BlendColor = TileColor_LightGreen;
            }
            else
            {
                // AttackWon, AttackLost, Draw and any other value fall through to blue-grey.
                this.DefaultMaterial.BlendColor = TileColor_BlueGray;
            }
        }

        /// <summary>
        /// Replaces the fame display with an estimated reward in yellow. It does nothing if there
        /// is no player, if our own attack on this opponent is already recorded, or in health-buff
        /// mode.
        /// </summary>
        public void ShowEstimateFameGain()
        {
            if (SocialPlayer != null)
            {
                if ((challengeResult != ChallengeResult.DefenseLost) && (challengeResult != ChallengeResult.DefenseWon) && (challengeResult != ChallengeResult.NotChallenged))
                {
                    return;
                }
                if (ShowHealthBuffsForFame)
                {
                    return;
                }
                // Takes 15 percent of the estimated victory XP at the opponent's defense level,
                // with 30 passed as the second argument. GetNearestMultiple then moves that figure
                // to a multiple of 100.
                int fame = MathHelper.GetNearestMultiple((int)(UnitHelper.GetEstimatedVictoryXp(SocialPlayer.DefenseLevel,30) * 0.15f), 100);
                // Any estimate below 50 is raised to 50, so the tile never shows less than "~50".
                if (fame < 50)
                {
                    fame = 50;
                }
                fameLabel.Text = "~" + ValueHelper.GetValue(fame,2);
                fameLabel.FontColor = Color.Yellow;
                fameTextLabel.Text = Localization.Get("tilestate_reward");
                fameTextLabel.FontColor = Color.Yellow;
                fameIcon.DefaultMaterial.Name = "MiniCreate";
            }
        }

        /// <summary>
        /// Only opens for a real player. The popup is configured with the skin preview, player,
        /// name and rank before the base method runs.
        /// </summary>
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            if (SocialPlayer != null)
            {
                this.detailsPopup = this.rootScene.GetUIInstance<SocialPlayerSkinPreviewPopup>();

                SocialPlayerSkinPreviewPopup detailsPopupTyped = this.detailsPopup as SocialPlayerSkinPreviewPopup;
                detailsPopupTyped.PreviewSkin = BasePlayerSkin.Create((SkinId)(byte)SocialPlayer.Shape);
                detailsPopupTyped.SocialPlayer = SocialPlayer;
                
                detailsPopupTyped.HeaderText = SocialPlayer.PlayerName;
                detailsPopupTyped.Rank = Rank;

                base.OnOpenDetailsPopup(sender);
            }
        }

        /// <summary>
        /// Looks up children by name in the tile content and searches deeper than direct children.
        /// The fields set here are the ones that Refresh, Rank and ShowRankAndChange write to.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            this.rankLabel = this.GetChild<Label>("RankNumber", true);

            this.resultIcon = this.GetChild<Panel>("ResultIcon", true);
            this.resultLabel = this.GetChild<Label>("ResultLabel", true);

            this.picturePanel = this.GetChild<Panel>("PlayerPicture", true);

            this.fameTextLabel = this.GetChild<Label>("FameLabel", true);
            this.fameLabel = this.GetChild<Label>("FameNumber", true);
            this.gainedFameIcon = this.GetChild<Panel>("FameIcon2", true);
            this.gainedFameLabel = this.GetChild<Label>("FameNumber2", true);

            this.fameIcon = this.GetChild<Panel>("FameIcon", true);

            this.levelLabel = this.GetChild<Label>("PlayerLevel", true);
            this.defLevelLabel = this.GetChild<Label>("DefenseLevel", true);

            this.infoBlock = this.GetChild<Panel>("InfoBlock", true);
            this.resultBlock = this.GetChild<Panel>("ResultBlock", true);            
            this.infoPlayerLevelLabel = this.GetChild<Label>("PlayerLevel2", true);
            this.infoDefLevelLabel = this.GetChild<Label>("DefenseLevel2", true);
            this.defenseLabel = this.GetChild<Label>("DefenseLabel", true);
        }

        /// <summary>
        /// Combines up to two server events between this opponent and the own player into one
        /// outcome. A player not in LadderPlayers is always NotChallenged.
        /// </summary>
        private ChallengeResult GetActualResult(LadderPlayer ladderPlayer)
        {
            ChallengeResult result = ChallengeResult.NotChallenged;

            if (rootScene.LadderContainer.LadderPlayers.Contains(ladderPlayer))
            {
                bool foundDefenseEvent = false;
                bool foundAttackEvent = false;
                LadderEvent defenseLadderEvent = null;
                LadderEvent attackLadderEvent = null;

                // If several events match one direction, the last one in the list wins.
                foreach (LadderEvent ladderEvent in rootScene.LadderContainer.LadderEvents)
                {
                    // Opponent as user 1 and own player as user 2: the opponent attacked us.
                    if (ladderEvent.UserId1 == ladderPlayer.UserId && ladderEvent.CharacterId1 == ladderPlayer.CharacterId &&
                        ladderEvent.CharacterId2 == rootScene.LadderContainer.OwnPlayer.CharacterId && ladderEvent.UserId2 == rootScene.LadderContainer.OwnPlayer.UserId)
                    {
                        attackLadderEvent = ladderEvent;
                        foundAttackEvent = true;
                    }
                    // Own player as user 1 and opponent as user 2: we attacked the opponent, even
                    // though the variable is called the defense event.
                    if (ladderEvent.UserId2 == ladderPlayer.UserId && ladderEvent.CharacterId2 == ladderPlayer.CharacterId &&
                        ladderEvent.UserId1 == rootScene.LadderContainer.OwnPlayer.UserId && ladderEvent.CharacterId1 == rootScene.LadderContainer.OwnPlayer.CharacterId)
                    {
                        defenseLadderEvent = ladderEvent;
                        foundDefenseEvent = true;
                    }
                }
                if (foundAttackEvent)
                {
                    // Points for user 1 (the attacker) mean our defense was lost.
                    if (attackLadderEvent.User1MpPoints > 0)
                    {
                        result = ChallengeResult.DefenseLost;
                    }
                    else
                    {
                        result = ChallengeResult.DefenseWon;
                    }
                }
                if (foundDefenseEvent)
                {
                    // Our attack is combined with the earlier defense outcome. For example, a won
                    // attack after a lost defense gives Draw, and a won attack after a won defense
                    // gives Victory. Without a defense event it gives AttackWon or AttackLost.
                    if (defenseLadderEvent.User1MpPoints > 0)
                    {
                        result = result == ChallengeResult.DefenseLost ? ChallengeResult.Draw : result == ChallengeResult.DefenseWon ? ChallengeResult.Victory : ChallengeResult.AttackWon;
                    }
                    else
                    {
                        result = result == ChallengeResult.DefenseLost ? ChallengeResult.Defeat : result == ChallengeResult.DefenseWon ? ChallengeResult.Draw : ChallengeResult.AttackLost;
                    }
                }
                // The locally held event for an attack on this opponent is applied like a server
                // attack event; it is used only while the server has not reported that attack.
                if (!foundDefenseEvent && rootScene.LadderContainer.LocalLadderEvent != null && rootScene.LadderContainer.LocalLadderEvent.CharacterId2 == ladderPlayer.CharacterId && rootScene.LadderContainer.LocalLadderEvent.UserId2 == ladderPlayer.UserId)
                {
                    if (rootScene.LadderContainer.LocalLadderEvent.User1MpPoints > 0)
                    {
                        result = result == ChallengeResult.DefenseLost ? ChallengeResult.Draw : result == ChallengeResult.DefenseWon ? ChallengeResult.Victory : ChallengeResult.AttackWon;
                    }
                    else
                    {
                        result = result == ChallengeResult.DefenseLost ? ChallengeResult.Defeat : result == ChallengeResult.DefenseWon ? ChallengeResult.Draw : ChallengeResult.AttackLost;
                    }
                }
            }

            // NotChallenged is returned when neither event nor the local event matched.
            return result;
        }
    }
}
