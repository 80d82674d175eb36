using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Represents a free upgrade with gold.
    /// </summary>
    public class GoldFreeButton : GoldShopButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GoldFreeButton"/> class.
        /// </summary>
        public GoldFreeButton()
        {
            Identifier = "GoldFreeButton";
            
            // The cast assumes the base design is a TextControlDesign; any other type leaves
            // design null and the next line throws.
            TextControlDesign design = base.Design as TextControlDesign;
            design.Background         = new Material2DColored("BuyGoldFreeNormal"){DrawLayer = Layer};
            design.Hover              = new Material2DColored("BuyGoldFreeMouseover"){DrawLayer = Layer};
            design.Pressed            = new Material2DColored("BuyGoldFreePressed"){DrawLayer = Layer};
            // The disabled state reuses the normal artwork.
            design.DisabledBackground = new Material2DColored("BuyGoldFreeNormal"){DrawLayer = Layer};
        }
    }
}
