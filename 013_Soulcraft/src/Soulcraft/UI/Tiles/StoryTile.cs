/*
 * Tile without content of its own: both constructors, AssignReferences and Refresh only defer to
 * the base tile, and unlike the other tiles no content name is assigned.
 */
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Base;
namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    public class StoryTile : BaseTile
    {

        public StoryTile() : this(false) { }

        public StoryTile(bool constructFromContent) : base(constructFromContent)
        {

        }

        public override void AssignReferences()
        {
            base.AssignReferences();
        }

        public override void Refresh()
        {
            base.Refresh();
        }
    }
}
