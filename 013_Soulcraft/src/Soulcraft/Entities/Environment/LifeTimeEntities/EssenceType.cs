namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    /// <summary>
    /// Represents the different essense types.
    /// </summary>
    public enum EssenceType
    {
        /// <summary>
        /// Values start at one, so zero is no member and can mark an unset essence.
        /// </summary>
        Light = 1,
        Fire = 2,
        Earth = 3,
        Water = 4,
        Air = 5
    }
}
