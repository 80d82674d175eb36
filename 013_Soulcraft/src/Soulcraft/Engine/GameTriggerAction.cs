namespace Soulcraft.Engine
{
    /// <summary>
    /// Represents the different game triggers that can be connected to game on screen buttons.
    /// </summary>
    public enum GameTriggerAction
    {
        /// <summary>
        /// Potion
        /// </summary>
        Potion,
        /// <summary>
        /// Activate Guardian
        /// </summary>
        ActivateGuardian
    }
}
