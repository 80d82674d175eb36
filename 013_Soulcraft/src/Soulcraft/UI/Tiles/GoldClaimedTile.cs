/*
 * A tile with no behaviour of its own beyond BaseTile: it only names its layout content
 * "GoldClaimedTile", and the parameterless constructor passes false for constructFromContent.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class GoldClaimedTile : BaseTile
    {
        #region Construction

        public GoldClaimedTile()
            : this(false)
        {
        }

        public GoldClaimedTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "GoldClaimedTile";
        }

        #endregion
    }
}
