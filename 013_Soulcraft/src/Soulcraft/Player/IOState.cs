namespace Soulcraft.Player
{
    /// <summary>
    /// Specifies the different load and save states.
    /// </summary>
    public enum IOState
    {
        /// <summary>
        /// Idle is zero and the default; Failed marks the end of a load or save that did not
        /// succeed.
        /// </summary>
        Idle,
        Loading,
        Saving,
        Failed
    }
}
