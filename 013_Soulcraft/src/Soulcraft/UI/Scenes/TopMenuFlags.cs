using System;

namespace Soulcraft.UI.Scenes
{
    /// <summary>
    /// Represents the diferent flags for top menu creation.
    /// </summary>
    [Flags]
    public enum TopMenuFlags
    {
        /// <summary>
        /// Bit flags; combine with OR.
        /// </summary>
        None = 0,
        PlayerStats = 1,
        PlayerName = 2,
        PlayerExperience = 4,
        TopMenu = 8,
        TabControl = 16,
        SubMenu = 32,
        Buttons = 64,
        /// <summary>
        /// AllPlayer is seven, covering the three player bits.
        /// </summary>
        AllPlayer = PlayerStats | PlayerName | PlayerExperience,
        /// <summary>
        /// All is 127, every bit from one to sixty-four.
        /// </summary>
        All = AllPlayer | TopMenu | TabControl | SubMenu | Buttons
    }
}
