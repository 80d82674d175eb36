namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// States the different main home page states.
    /// </summary>
    public enum MainHomePageState
    {
        /// <summary>
        /// Default is zero and the default state.
        /// </summary>
        Default,
        Welcome
   }
}
