/*
 * A small square close button, 0.029296875 on each side, whose normal, hover, pressed and disabled
 * looks use the popup-X materials on the button's current layer.
 */
using Delta;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Buttons
{
    public class CloseButton : Button
    {
        public CloseButton()
        {
            Identifier = "CloseButton";
            LocalArea = new Rectangle(0.0f, 0.0f, 0.029296875f, 0.029296875f);
            // The inherited Design must be a TextControlDesign; otherwise the as-cast yields null
            // and the next line throws.
            TextControlDesign design = Design as TextControlDesign;
            design.Background = new Material2DColored("PopupXNormal") { DrawLayer = Layer };
            design.Hover = new Material2DColored("PopupXMouseover") { DrawLayer = Layer };
            design.Pressed = new Material2DColored("PopupXPressed") { DrawLayer = Layer };
            design.DisabledBackground = new Material2DColored("PopupXNormal") { DrawLayer = Layer };
        }
    }
}
