using Soulcraft.UI.Scenes.Popups.Menu;
using Delta.Rendering;
using Soulcraft.Entities.Units;

namespace Soulcraft.UI.Scenes.Popups.Base
{
    /// <summary>
    /// Represents the delegate method for opening a popup. Can be used for callbacks.
    /// </summary>
    public delegate void BasePopupDelegate(BasePopupScene sender);
}
