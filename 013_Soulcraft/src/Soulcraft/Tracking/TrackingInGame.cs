namespace Soulcraft.Tracking
{
    /// <summary>
    /// Represents the different events that can happen ingame.
    /// </summary>
    public enum TrackingInGame
    {
        /// <summary>
        /// Only member, so zero always means Revive.
        /// </summary>
        Revive
    }
}
