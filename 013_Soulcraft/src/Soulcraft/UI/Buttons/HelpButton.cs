/*
 * Help button that keeps all behaviour of the game Button but sets its own Identifier and a
 * smaller LocalArea. It replaces the four design materials with help images placed on the current
 * Layer, which is the base constructor's UI layer.
 */
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.UI.Labels;

namespace Soulcraft.UI.Buttons
{
    public class HelpButton : Button
    {
        public HelpButton()
            : base()
        {
            Identifier = "HelpButton";
            LocalArea = new Rectangle(0, 0, 0.048828125f, 0.078125f);
            // No null check here: the base constructor always assigns a TextControlDesign, so the
            // cast succeeds.
            TextControlDesign design = Design as TextControlDesign;
            // Each replacement material takes Layer explicitly, because new materials do not
            // inherit the layer of the ones they replace.
            design.Background = new Material2DColored("HeaderHelpNormal")
            {
                DrawLayer = Layer
            };
            design.Hover = new Material2DColored("HeaderHelpMouseover")
            {
                DrawLayer = Layer
            };
            design.Pressed = new Material2DColored("HeaderHelpPressed")
            {
                DrawLayer = Layer
            };
            design.DisabledBackground = new Material2DColored("HeaderHelpNormal")
            {
                DrawLayer = Layer
            };
        }
    }
}
