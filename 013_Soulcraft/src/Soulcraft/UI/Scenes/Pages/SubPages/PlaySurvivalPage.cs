/*
 * Shows the single-player survival mode page, built on SurvivalChallengePage. When survival is
 * unlocked it shows a hint tile, the challenge tile for UpcomingMatch and, if the player has a
 * previous result, a tile with that score and time. The hint and challenge tiles are kept in
 * fields so GeneratePrePlayTiles can add them again ahead of the base pre-play tiles. Starting
 * play marks the challenge as played, then hands UpcomingMatch to the scene as a SingleSurvival
 * level.
 */
using Soulcraft.Level;
using Delta.UserInterface.Controls;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Soulcraft.Helpers;
using Soulcraft.SurvivalMode;
using Soulcraft.UI.Buttons;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using BralaVan;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    [UICache]
    [HideFromEditor]
    public class PlaySurvivalPage : SurvivalChallengePage
    {
        #region Private Members

        private HintTile hintTile;
        private SurvivalChallengeTile challengeTile;

        #endregion

        #region Constructors

        public PlaySurvivalPage() :
            this(false)
        {
        }

        public PlaySurvivalPage(bool constructFromContent) :
            base(constructFromContent)
        {
        }

        #endregion

        #region Gameplay Methods

        protected override void GeneratePrePlayTiles(TileCache<BaseTile> tileCache, bool potions = true, bool boosters = true, bool items = true)
        {
            // Puts the stored hint and challenge tiles first, so they sit above the tiles the base
            // adds.
            cardPanel.AddContent(hintTile);
            cardPanel.AddContent(challengeTile);

            base.GeneratePrePlayTiles(tileCache);
        }
        #endregion

        #region General Methods

        public override void Open()
        {
            // UpdatePageContent calls RefreshChallenge as well. It only makes a new match when the
            // conditions in RefreshChallenge hold, so the second call normally keeps the same
            // match. base.Open, which is SurvivalChallengePage.Open, then rebuilds the content
            // once more.
            RefreshChallenge();
            UpdatePageContent();
            base.Open();
        }

        protected override void UpdateCurrentStateTiles(TileCache<BaseTile> tileCache)
        {
            hintTile = tileCache.Get<HintTile>();
            hintTile.SarielsHintText = GetHintText();
            hintTile.Title = Localization.Get("gamemode_survival");
            hintTile.ShowDetailsButton = false;
            hintTile.SarielMaterial.Name = "SurviveMode";
            hintTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Brown;            
            cardPanel.AddContent(hintTile);

            challengeTile = tileCache.Get<SurvivalChallengeTile>();
            challengeTile.ShowLocation = true;
            challengeTile.ChallengeData = UpcomingMatch;
            challengeTile.ShowDetailsButton = false;

            cardPanel.AddContent(challengeTile);

            //Add information tile for last game played.
            //Players profile picture will be shown in same context as the enemies.
            if (rootScene.Player.SurvivalResult != null)
            {
                var ownResultTile = tileCache.Get<SocialChallengeHeroTile>();
                ownResultTile.HeroName = Localization.Get("tilehead_league_current");
                ownResultTile.ShowResult = true;
                ownResultTile.IsSingleResult = true;
                ownResultTile.Score = rootScene.Player.SurvivalResult.Score;
                ownResultTile.Seconds = rootScene.Player.SurvivalResult.Seconds;
                ownResultTile.IsOwnResult = true;
                ownResultTile.Refresh();
                // The material name comes from the player's shape id, so shape 3 gives
                // "Hero3Face".
                ownResultTile.PicturePanel.DefaultMaterial.Name = "Hero" + rootScene.Player.ShapeId + "Face";

                cardPanel.AddContent(ownResultTile);
            }
        }

        protected override void StartPlaying()
        {
            // The base sets hasPlayedCurrentChallenge, so the next RefreshChallenge creates a
            // fresh match.
            base.StartPlaying();
            rootScene.TryStartSurvivalChallenge(UpcomingMatch, LevelType.SingleSurvival);
        }
        #endregion
    }
}
