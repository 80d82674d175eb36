namespace Soulcraft.Level
{
    /// <summary>
    /// Represents the different alignments of a hint.
    /// </summary>
    public enum HintAlignment
    {
        /// <summary>
        /// Corners take values zero to three, sides four and five.
        /// </summary>
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3,
        Left = 4,
        Right = 5
    }
}
