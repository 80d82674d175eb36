using System.Diagnostics.CodeAnalysis;

using Delta;

namespace Soulcraft.UI.Controls
{
	/// <summary>
    /// Soulcraft styled panel.
    /// </summary>
    public class SoulcraftPanel : Delta.UserInterface.Controls.Panel
    {
 
        /// <summary>
        /// Ctor.
        /// </summary>
        public SoulcraftPanel()
            : this(false)
        {
        }


        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="constructFromContent">Should the instance be constructed from content?</param>
        public SoulcraftPanel(bool constructFromContent)
            : base(constructFromContent)
        {
            // A null default material leaves the panel without a background, so it groups children
            // with no visible frame.
            this.DefaultMaterial = null;
        }
    }
}
