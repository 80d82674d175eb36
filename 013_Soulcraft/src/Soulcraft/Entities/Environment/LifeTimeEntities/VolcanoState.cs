namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    /// <summary>
    /// Represets the different volcano states
    /// </summary>
    public enum VolcanoState
    {
        /// <summary>
        /// Inactive and moving ascending.
        /// </summary>
        Ascending,
        /// <summary>
        /// Inactive and waiting.
        /// </summary>
        Idle,
        /// <summary>
        /// Inactive and moving descending.
        /// </summary>
        Descending,
        /// <summary>
        /// Inactive and finished.
        /// </summary>
        Finished
    }
}
