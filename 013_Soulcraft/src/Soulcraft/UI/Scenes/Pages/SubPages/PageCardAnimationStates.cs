namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// Specifies the different page card animation states.
    /// </summary>
    public enum PageCardAnimationStates
    {
        /// <summary>
        /// Animation of page card that should be moved in.
        /// </summary>
        MoveIn,
        /// <summary>
        /// Animation of page card that should be moved out.
        /// </summary>
        MoveOut,
        /// <summary>
        /// Animation might be loading or finished.
        /// Used for default initialisation.
        /// </summary>
        None
    }
}
