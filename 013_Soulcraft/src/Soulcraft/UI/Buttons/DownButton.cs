/*
 * Builds a fixed-size button whose background, hover, pressed and disabled looks use the
 * down-arrow materials, playing a drag sound when clicked.
 */
namespace Soulcraft.UI.Buttons
{
    using Delta.Rendering.Basics.Materials;
    using Delta.Scenes.UserInterfaces.Designs;
    using Delta.Utilities.Datatypes;

    /// <summary>
    /// The down button.
    /// </summary>
    public class DownButton : Button
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DownButton" /> class.
        /// </summary>
        public DownButton()
        {
            this.Identifier = "DownButton";
            // Only the size is fixed here; both position values are zero.
            this.LocalArea = new Rectangle(0.00000f, 0.00000f, 0.07128906f, 0.048828125f);
            // The base Design must be a TextControlDesign, or this cast yields null and the next
            // assignment throws.
            var buttonDesign = this.Design as TextControlDesign;
            // Every state material takes the button's Layer, so all states draw on the same layer.
            buttonDesign.Background = new Material2DColored("DownNormal") { DrawLayer = this.Layer };
            buttonDesign.Hover = new Material2DColored("DownMouseover") { DrawLayer = this.Layer };
            buttonDesign.Pressed = new Material2DColored("DownPressed") { DrawLayer = this.Layer };

            buttonDesign.DisabledBackground = new Material2DColored("DownInactive") { DrawLayer = this.Layer };
            this.ClickSoundName = "menu_item_drag";
        }
    }
}
