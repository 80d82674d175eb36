using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.Rendering.Cameras;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Soulcraft.Tracking;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Tracker;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;
using System.Linq;
using BralaVan;
using Soulcraft.Level;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// Base class for all social subpages, which allow gameplay.
    /// </summary>
    public abstract class BaseSocialPage : BasePlayPage
    {
        #region Protected Members

        /// <summary>
        /// Tile for enemy of current match
        /// </summary>
        protected SocialLeagueEnemyTile currentEnemyTile;

        /// <summary>
        /// Variable to indicate if an loading process is, in progress.
        /// </summary>
        protected bool ongoingUpdate;
        #endregion

        #region Public Members

        /// <summary>
        /// Tutorial mode.
        /// </summary>
        public bool TutorialMode{ get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of BaseSocialPage.
        /// </summary>
        public BaseSocialPage() :
            this(false)
        {
        }

        /// <summary>
        /// Creates a new instance of BaseSocialPage.
        /// </summary>
        /// <param name="constructFromContent">Prevents initialisation of content from within constructor.</param>
        public BaseSocialPage(bool constructFromContent) :
            base(constructFromContent)
        {
        }

        #endregion

        /// <summary>
        /// Actually starts the game play mode.
        /// </summary>
        protected override void TryStart()
        {
            //Reset Tutorial, if it is somehow already active.
            if (rootScene.AccountData.EnableTutorials && TutorialMode)
            {
                // Tutorial mode is cleared before starting so a normal match never runs as a
                // tutorial.
                TutorialMode = false;
            }

            StartPlaying();
        }

        #region General Methods
        /// <summary>
        /// Generates the pre play tiles and adds the enemy tile, if any.
        /// </summary>
        /// <param name="tileCache">Reusable tile cache.</param>
        /// <param name="potions">Determines if potions should be shown.</param>
        /// <param name="boosters">Determines if boosters should be shown.</param>
        /// <param name="items">Determines if items should be shown.</param>
        protected override void GeneratePrePlayTiles(TileCache<BaseTile> tileCache, bool potions = true, bool boosters = true, bool items = true)
        {
            // The potions, boosters and items flags are not forwarded, so the base call always
            // uses its defaults.
            base.GeneratePrePlayTiles(tileCache);

            if (currentEnemyTile != null)
            {
                // The enemy tile goes after the pre-play tiles and only while a match enemy is
                // set.
                cardPanel.AddContent(currentEnemyTile);
            }
        }

        /// <summary>
        /// Closes the page and drops the enemy tile.
        /// </summary>
        public override void Close()
        {
            base.Close();
            // The enemy is dropped on close, so reopening shows no stale opponent until a new one
            // is assigned.
            currentEnemyTile = null;
        }
        #endregion
    }
}
