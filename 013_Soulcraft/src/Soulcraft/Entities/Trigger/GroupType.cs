namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// Specifies the different enemy group types.
    /// </summary>
    public enum GroupType
    {
        /// <summary>
        /// Units of type creeper.
        /// </summary>
        Creeps,
        /// <summary>
        /// Units of type melee.
        /// </summary>
        Melee,
        /// <summary>
        /// Units of different types.
        /// </summary>
        Mixed,
        /// <summary>
        /// Units of type ranged, defensive and offensive.
        /// </summary>
        Ranged,
        /// <summary>
        /// Units of type suicide.
        /// </summary>
        Suicide,
        /// <summary>
        /// Units of type insane.
        /// </summary>
        Insane
    }
}
