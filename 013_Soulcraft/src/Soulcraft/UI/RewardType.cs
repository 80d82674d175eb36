namespace Soulcraft.UI
{
    /// <summary>
    /// Represents different types of rewards.
    /// </summary>
    public enum RewardType
    {
        /// <summary>
        /// Souls that can be saved in a piggy bank.
        /// </summary>
        Soul,
        /// <summary>
        /// Xp that are given to a player.
        /// </summary>
        Xp, 
        /// <summary>
        /// Gold that are stored in the savegame.
        /// </summary>
        Gold, 
        /// <summary>
        /// A potion that may refill health and energy.
        /// </summary>
        Potion, 
        /// <summary>
        /// An item of a specific equipment type.
        /// </summary>
        Item,
        /// <summary>
        /// Essences of a specific essence type.
        /// </summary>
        Essences,
        Booster,
        Report
    }
}
