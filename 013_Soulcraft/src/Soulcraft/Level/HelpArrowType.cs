namespace Soulcraft.Level
{
    /// <summary>
    /// Represents the different help arrow types
    /// </summary>
    public enum HelpArrowType
    {
        /// <summary>
        /// Arrow is used to drew towards an enemy.
        /// </summary>
        Enemy = 0,
        /// <summary>
        /// Arrow is used to navigate to a certain waypoint.
        /// </summary>
        Navigation = 1,
        /// <summary>
        /// Maximum value to create arrays.
        /// </summary>
        Last = 2
    }
}
