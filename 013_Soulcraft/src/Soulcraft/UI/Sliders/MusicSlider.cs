/*
 * Defines a music volume slider that shows a loud icon and a silent icon, each drawn on the
 * slider's layer with its own size.
 */
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Sliders
{
    public class MusicSlider : Slider
    {
        #region Constructor

        public MusicSlider()
        {
            // The identifier is exactly "MisicSlider", and anything finding this control by
            // identifier must use that string.
            Identifier = "MisicSlider";
            fullIcon = new Material2DColored("MusicLoud") { DrawLayer = Layer };
            fullIconSize = new Size(0.037109375f, 0.029296875f);

            emptyIcon = new Material2DColored("MusicSilent") { DrawLayer = Layer };
            emptyIconSize = new Size(0.021484375f, 0.029296875f);
        }

        #endregion
    }
}
