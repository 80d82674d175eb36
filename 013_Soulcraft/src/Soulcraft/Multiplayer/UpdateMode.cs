namespace Soulcraft.Multiplayer
{
    /// <summary>
    /// Specifies the different update modes of network objects.
    /// </summary>
    public enum UpdateMode
    {
        /// <summary>
        /// Full update.
        /// </summary>
        UpdateFull,
        /// <summary>
        /// Partial update.
        /// </summary>
        UpdatePartial,
        /// <summary>
        /// Object creation.
        /// </summary>
        Create,
        /// <summary>
        /// Object removal.
        /// </summary>
        Remove
    }
}
