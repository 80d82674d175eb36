/*
 * Defines a round feedback button with a square area 0.078125 wide and high. Its normal, hover,
 * pressed and disabled materials all draw on the button's own layer, and the disabled state reuses
 * the normal image.
 */
using Soulcraft.Engine;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Buttons
{
    public class FeedbackButton : Button
    {
        public FeedbackButton()
        {
            this.Identifier = "FeedbackButton";

            this.LocalArea = new Rectangle(0f, 0f, 0.078125f, 0.078125f);

            //get the design and set defaults
            var design = this.Design as Delta.Scenes.UserInterfaces.Designs.TextControlDesign;

            design.Background = new Delta.Rendering.Basics.Materials.Material2DColored("RoundbuttonFeedbackNormal") { DrawLayer = this.Layer };
            design.Hover = new Delta.Rendering.Basics.Materials.Material2DColored("RoundbuttonFeedbackMouseover") { DrawLayer = this.Layer };
            design.Pressed = new Delta.Rendering.Basics.Materials.Material2DColored("RoundbuttonFeedbackPressed") { DrawLayer = this.Layer };
            design.DisabledBackground = new Delta.Rendering.Basics.Materials.Material2DColored("RoundbuttonFeedbackNormal") { DrawLayer = this.Layer };
        }
    }
}
