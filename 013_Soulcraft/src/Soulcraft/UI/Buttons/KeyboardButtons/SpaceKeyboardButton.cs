namespace Soulcraft.UI.Buttons.KeyboardButtons
{
    using Delta.Rendering.Basics.Materials;
    using Delta.Scenes.UserInterfaces.Designs;
    using Delta.Utilities.Datatypes;

    /// <summary>
    /// The space key button of the on-screen keyboard.
    /// </summary>
    public class SpaceKeyboardButton : Button
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpaceKeyboardButton" /> class.
        /// </summary>
        public SpaceKeyboardButton()
        {
            this.Identifier = "SpaceKeyboardButton";
            // Sizes are fractions of the screen, the same space the other buttons use.
            this.LocalArea = new Rectangle(0f, 0f, 0.44921875f, 0.05859375f);
            var buttonDesign = this.Design as TextControlDesign;
            // Every material is drawn on the button's own layer so it stays in order with the rest
            // of the control.
            buttonDesign.Background = new Material2DColored("KeyboardSpaceNormal") { DrawLayer = this.Layer };
            buttonDesign.Hover = new Material2DColored("KeyboardSpaceMouseover") { DrawLayer = this.Layer };
            buttonDesign.Pressed = new Material2DColored("KeyboardSpacePressed") { DrawLayer = this.Layer };

            // The disabled state reuses the normal material, so a disabled space key looks just
            // like an idle one.
            buttonDesign.DisabledBackground = new Material2DColored("KeyboardSpaceNormal") { DrawLayer = this.Layer };
        }
    }
}
