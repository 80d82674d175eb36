/*
 * Sets up a clickable exit button by giving it an identifier, a fixed area and four state
 * materials, each drawn on the button's current layer.
 */
namespace Soulcraft.UI.Buttons
{
    using Delta.Rendering.Basics.Materials;
    using Delta.Scenes.UserInterfaces.Designs;
    using Delta.Utilities.Datatypes;

    /// <summary>
    /// Represents a ingame exit button that is clickable.
    /// </summary>
    public class ExitButton : Button
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitButton"/> class.
        /// </summary>
        public ExitButton()
        {
            this.Identifier = "ExitButton";
            this.LocalArea = new Rectangle(0f, 0f, 0.048828125f, 0.078125f);
            // The inherited design must be a TextControlDesign; otherwise the cast yields null and
            // the assignments below throw a NullReferenceException.
            var design = this.Design as TextControlDesign;
            design.Background = new Material2DColored("HeaderOffNormal")
            {
                DrawLayer = this.Layer
            };
            design.Hover = new Material2DColored("HeaderOffMouseover")
            {
                DrawLayer = this.Layer
            };
            design.Pressed = new Material2DColored("HeaderOffPressed")
            {
                DrawLayer = this.Layer
            };
            // The disabled state reuses the normal material, so a disabled button looks the same
            // as an idle one.
            design.DisabledBackground = new Material2DColored("HeaderOffNormal")
            {
                DrawLayer = this.Layer
            };
        }
    }
}
