/*
 * An up-arrow button that sets its identifier and its size, scaled by GameSettings pixel factors,
 * assigns a material to each of its four states and plays the "menu_item_drag" sound on click.
 */
using Delta;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Description of UpButton.
    /// </summary>
    public class UpButton : Button
    {
        /// <summary>
        /// UpButton constructor
        /// </summary>
        public UpButton()
        {
            Identifier = "UpButton";

            LocalArea = new Rectangle(0, 0, 146 * GameSettings.PixelWidth, 100 * GameSettings.PixelHeight);

            // Expects the inherited Design to be a TextControlDesign. If it is not, the cast gives
            // null and the assignments throw.
            var design = Design as TextControlDesign;

            design.Background = new Material2DColored("UpNormal") { DrawLayer = Layer };
            design.Hover = new Material2DColored("UpMouseover") { DrawLayer = Layer };
            design.Pressed = new Material2DColored("UpPressed") { DrawLayer = Layer };
            design.DisabledBackground = new Material2DColored("UpInactive") { DrawLayer = Layer };

            ClickSoundName = "menu_item_drag";
        }
    }
}
