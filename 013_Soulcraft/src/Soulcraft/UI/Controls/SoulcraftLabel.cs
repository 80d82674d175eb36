/*
 * A label with no background material that defaults to white 20-point text. It also makes its font
 * reachable through GetFont.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Delta;

namespace Soulcraft.UI.Controls
{
    public class SoulcraftLabel : Delta.UserInterface.Controls.Label
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public SoulcraftLabel()
            : this(false)
        {
        }


        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="constructFromContent">Should the instance be constructed from content?</param>
        public SoulcraftLabel(bool constructFromContent)
            : base(constructFromContent)
        {
            this.DefaultMaterial = null;
            this.FontSize = 20;
            this.FontColor = Delta.Utilities.Datatypes.Color.White;
        }

        /// <summary>
        /// Declared with new, so it hides the base GetFont; a call through a base-typed reference
        /// reaches the base method, not this one.
        /// </summary>
        public new Delta.Rendering.Basics.Fonts.Font GetFont()
        {
            return font;
        }
    }
}
