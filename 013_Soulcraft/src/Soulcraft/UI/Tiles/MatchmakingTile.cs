using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using System.Linq;
using Delta.UserInterface.Base;

namespace Soulcraft.UI.Tiles
{
    /// <summary>
    /// A tile used in the playscene to let the player start a autofight
    /// </summary>
    [UICache]
    [HideFromEditor]
    public class MatchmakingTile : BaseTile
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>		
        public MatchmakingTile()
            : this(false)
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="constructFromContent">
        /// Whether to build up the object from the contentName in the database
        /// </param>
        public MatchmakingTile(bool constructFromContent)
            : base(constructFromContent)
        {
            // This content name selects the layout that is loaded when the tile is built from
            // content.
            this.contentName = "MatchmakingTile";
            this.showDetailsButton = false;
        }

        /// <summary>
        /// Helper function for getting the references for UI Elements
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            // The leading '#' marks the text as a localization key, unlike the other tiles, which
            // resolve their keys with Localization.Get.
            Title = "#tilehead_automachmaking";
            DefaultMaterial.BlendColor = TileColor_BlueGray;
        }

        #endregion
    }
}
