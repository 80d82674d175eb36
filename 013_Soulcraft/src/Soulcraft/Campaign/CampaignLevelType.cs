namespace Soulcraft.Campaign
{
    /// <summary>
    /// Specifies the different campaign level types.
    /// </summary>
    public enum CampaignLevelType
    {
        /// <summary>
        /// Tutorial campaign level.
        /// </summary>
        Tutorial = 1,
        /// <summary>
        /// Normal quest campaign level.
        /// </summary>
        Quest = 2,
        /// <summary>
        /// Special quest campaign level that has special content and/or enemies.
        /// </summary>
        Special = 3,
        /// <summary>
        /// Unlock level that has special content and/or enemies.
        /// </summary>
        Unlock = 4
    }
}
