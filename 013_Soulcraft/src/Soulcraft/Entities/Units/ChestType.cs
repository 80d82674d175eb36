namespace Soulcraft.Entities.Units
{
    /// <summary>
    /// Represents the different chest types.
    /// </summary>
    public enum ChestType
    {
        /// <summary>
        /// Random reward content.
        /// </summary>
        Random = 0,
        /// <summary>
        /// Potion or energy reward content.
        /// </summary>
        Potion = 1,
        /// <summary>
        /// Xp reward content.
        /// </summary>
        XP = 2,
        /// <summary>
        /// Souls reward content.
        /// </summary>
        Soul = 3,
        /// <summary>
        /// Gold reward content.
        /// </summary>
        Gold = 4,
        /// <summary>
        /// Item reward content.
        /// </summary>
        Item = 5
    }
}
