namespace Soulcraft.Skills
{
    /// <summary>
    /// Specifies the different caste interrupt types.
    /// </summary>
    public enum InterruptChargeType
    {
        /// <summary>
        /// No interruption.
        /// </summary>
        None,
        /// <summary>
        /// Interruption with reset.
        /// </summary>
        Reset,
        /// <summary>
        /// Interruption with pause.
        /// </summary>
        Pause
    }
}
