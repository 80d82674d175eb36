using System.Collections.Generic;
using Delta.UserInterface.Base;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    /// <summary>
    /// Places the HUD elements: which parent each one hangs off, its size, margin and alignment.
    /// The elements are looked up by their identifiers.
    /// </summary>
    public abstract class Layout
    {
        /// <summary>
        /// Places every element this layout knows; elements it does not list stay as they are.
        /// </summary>
        public abstract void Apply(Dictionary<string, BaseElement> elements);

        /// <summary>
        /// Puts the one element back to where this layout places it.
        /// </summary>
        public abstract void Reset(Dictionary<string, BaseElement> elements, string identifier);
    }
}
