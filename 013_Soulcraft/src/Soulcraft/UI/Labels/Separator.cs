/*
 * A thin black horizontal bar label: it starts 0.5 wide and ten times its minimum height tall, and
 * its background is a solid black material drawn on the label's own layer.
 */
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Labels
{
    public class Separator : Label
    {
        public Separator()
        {
            Identifier = "Separator";

            this.MinSize = new Size(0.048828125f, 0.0009765625f);
            this.LocalArea = new Rectangle(0, 0, 0.5f, 0.0009765625f * 10);

            (this.Design as TextControlDesign).Background = new Material2DColored(Color.Black) { DrawLayer = this.Layer };
        }
    }
}
