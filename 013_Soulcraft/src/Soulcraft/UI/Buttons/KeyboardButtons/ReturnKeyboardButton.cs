/*
 * Keyboard return key built on the game Button. Its constructor overrides Identifier and LocalArea
 * and swaps the four design materials for return-key images. Each new material is placed on the
 * current Layer so it matches the font that the base constructor built one layer above.
 */
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.UI.Labels;

namespace Soulcraft.UI.Buttons.KeyboardButtons
{
    public class ReturnKeyboardButton : Button
    {
        public ReturnKeyboardButton()
            : base()
        {
            Identifier = "ReturnKeyboardButton";
            LocalArea = new Rectangle(0, 0, 0.17089844f, 0.05859375f);
            // The cast relies on the base constructor having assigned a TextControlDesign; it is
            // not null-checked.
            TextControlDesign design = Design as TextControlDesign;
            design.Background = new Material2DColored("KeyboardReturnNormal")
            {
                DrawLayer = Layer
            };
            design.Hover = new Material2DColored("KeyboardReturnMouseover")
            {
                DrawLayer = Layer
            };
            design.Pressed = new Material2DColored("KeyboardReturnPressed")
            {
                DrawLayer = Layer
            };
            design.DisabledBackground = new Material2DColored("KeyboardReturnNormal")
            {
                DrawLayer = Layer
            };
        }
    }
}
