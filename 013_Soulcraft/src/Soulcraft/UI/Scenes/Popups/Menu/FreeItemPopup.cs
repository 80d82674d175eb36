using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    /// <summary>
    /// Details of a free reward (free gold or the free daily booster): its card with the texts the
    /// tile sets. The reward itself is claimed on the page of the tile.
    /// </summary>
    [UICache]
    public class FreeItemPopup : BaseDetailPopup
    {
        /// <summary>
        /// The kind of reward shown.
        /// </summary>
        public FreeItemTypes FreeItemType { get; set; }

        public FreeItemPopup() : this(false) { }

        public FreeItemPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
        {
            contentName = "PotionDetails";
        }
    }
}
