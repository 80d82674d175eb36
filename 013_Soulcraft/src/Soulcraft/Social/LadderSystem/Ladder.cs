using System;
using Soulcraft.Social.LadderSystem;
using Delta;

namespace Soulcraft.Social.LadderSystem
{
    /// <summary>
    /// Specifies the different ladders.
    /// </summary>
    public enum Ladder : byte
    {
        /// <summary>
        /// Diamond ladder.
        /// </summary>
        Diamond = 0,
        /// <summary>
        /// Platinium 1 ladder.
        /// </summary>
        Platinum1 = 1, 
        /// <summary>
        /// Platinium 2 ladder.
        /// </summary>
        Platinum2 = 2,
        /// <summary>
        /// Platinium 3 ladder.
        /// </summary>
        Platinum3 = 3,
        /// <summary>
        /// Gold 1 ladder.
        /// </summary>
        Gold1 = 4,
        /// <summary>
        /// Gold 2 ladder.
        /// </summary>
        Gold2 = 5,
        /// <summary>
        /// Silver ladder.
        /// </summary>
        Silver = 6,
        /// <summary>
        /// Bronce ladder.
        /// </summary>
        Bronze = 7,
        /// <summary>
        /// Wood ladder.
        /// </summary>
        Wood = 8,
        /// <summary>
        /// Enum to find max item.
        /// </summary>
        Last = 9
    }
}
