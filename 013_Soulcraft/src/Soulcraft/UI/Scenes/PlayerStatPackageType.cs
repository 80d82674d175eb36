namespace Soulcraft.UI.Scenes
{
    /// <summary>
    /// Represents the different player stat package types.
    /// </summary>
    public enum PlayerStatPackageType
    {
        /// <summary>
        /// Experience is zero and the default.
        /// </summary>
        Experience,
        Soul,
        Gold
    }
}
