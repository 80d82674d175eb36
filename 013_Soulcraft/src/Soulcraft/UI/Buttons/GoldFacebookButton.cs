namespace Soulcraft.UI.Buttons
{
    using Delta.Rendering.Basics.Materials;
    using Delta.Scenes.UserInterfaces.Designs;

    /// <summary>
    /// Represents a ingame facebook gold button that is clickable.
    /// </summary>
    public class GoldFacebookButton : GoldShopButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GoldFacebookButton"/> class.
        /// </summary>
        public GoldFacebookButton()
        {
            this.Identifier = "GoldFacebookButton";
            // The cast assumes the base class design is a TextControlDesign; any other design
            // would make it null here.
            var design = this.Design as TextControlDesign;
            design.Background = new Material2DColored("BuyGoldFacebookNormal")
            {
                DrawLayer = this.Layer
            };
            design.Hover = new Material2DColored("BuyGoldFacebookMouseover")
            {
                DrawLayer = this.Layer
            };
            design.Pressed = new Material2DColored("BuyGoldFacebookPressed")
            {
                DrawLayer = this.Layer
            };
            // The disabled state reuses the normal image, so a disabled button looks the same as
            // an enabled one.
            design.DisabledBackground = new Material2DColored("BuyGoldFacebookNormal")
            {
                DrawLayer = this.Layer
            };
        }
    }
}
