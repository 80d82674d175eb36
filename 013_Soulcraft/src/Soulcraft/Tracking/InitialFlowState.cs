namespace Soulcraft.Tracking
{
    /// <summary>
    /// Represents the initial tracking next flow states.
    /// </summary>
    public enum InitialFlowState
    {
        /// <summary>
        /// HeroChosen is zero; tracked in this order.
        /// </summary>
        HeroChosen,
        HeroConfirmed,
        HeroRenamed
    }
}
