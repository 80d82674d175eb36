/*
 * Defines the left-pointing navigation button that ItemCollectionWidget uses to page back. It sets
 * a fixed identifier and area, four state materials and a drag click sound.
 */
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Buttons
{
    public class LeftButton : Button
    {
        #region Constructor

        public LeftButton()
        {
            Identifier = "LeftButton";
            LocalArea = new Rectangle(0f, 0f, 0.048828125f, 0.07128906f);
            var design = Design as TextControlDesign;

            // Each material copies Layer at construction, so the materials are drawn on whatever
            // layer the button has when created.
            design.Background = new Material2DColored("LeftNormal") { DrawLayer = Layer };
            design.Hover = new Material2DColored("LeftMouseover") { DrawLayer = Layer };
            design.Pressed = new Material2DColored("LeftPressed") { DrawLayer = Layer };
            design.DisabledBackground = new Material2DColored("LeftInactive") { DrawLayer = Layer };
            this.ClickSoundName = "menu_item_drag";
        }

        #endregion
    }
}
