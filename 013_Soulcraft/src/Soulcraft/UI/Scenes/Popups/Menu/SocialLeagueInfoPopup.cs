/*
 * Explains the player's own league. Open builds the header from the ladder data, puts a fresh
 * explanation tile on the left, and updates the control before calling base.Open, so the base
 * popup opens with this content already set.
 */
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    internal class SocialLeagueInfoPopup : BaseDetailPopup
    {
        #region constructors

        public SocialLeagueInfoPopup() : this(false)
        {
        }

        public SocialLeagueInfoPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
        {
            contentName = "SarielsHint";
        }

        #endregion constructors


        #region popup related methods

        public override void Open()
        {
            // For example, LadderY 2 and LadderX 5 give the daily league heading, the name stored
            // under "tilehead_league_name2", and then "(5)".
            HeaderText = Localization.Get("tilehead_league_daily") + " " + Localization.Get("tilehead_league_name" + rootScene.LadderContainer.OwnPlayer.LadderY) +" ("+ (rootScene.LadderContainer.OwnPlayer.LadderX) +")";
            DetailText = Localization.Get("popuptext_league_explanation");

            // A new tile cache is created on every open; the tile must be assigned and
            // UpdateControl called before base.Open.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            SocialLeagueExplanationTile socialLeagueExplanationTile = tileCache.Get<SocialLeagueExplanationTile>();

            LeftCard = socialLeagueExplanationTile;

            UpdateControl();

            base.Open();
        }

        #endregion popup related methods
    }
}
