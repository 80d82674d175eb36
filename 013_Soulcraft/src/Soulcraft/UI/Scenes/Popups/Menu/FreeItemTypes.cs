namespace Soulcraft.UI.Scenes.Popups.Menu
{
    /// <summary>
    /// Specifies the different types of free item awards.
    /// </summary>
    public enum FreeItemTypes
    {
        /// <summary>
        /// Free gold type
        /// </summary>
        Gold, 
        /// <summary>
        /// Free booster type
        /// </summary>
        Booster
    }
}
