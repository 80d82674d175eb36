/*
 * Shows a blank filler card that loads the EmptyTile content. The constructor marks it not
 * selectable and turns off the details button through the backing field, and the class adds no
 * lookups or refresh logic of its own.
 */
namespace Soulcraft.UI.Tiles
{
    using Delta;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Scenes.Tiles;
    
    [HideFromEditorAttribute()]
    [UICacheAttribute()]
    public class PlaceholderTile : BaseTile
    {
        public PlaceholderTile()
            : this(false)
        {
        }
        
        public PlaceholderTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "EmptyTile";
            this.Selectable = false;
            
            this.showDetailsButton = false;
        }
    }
}
