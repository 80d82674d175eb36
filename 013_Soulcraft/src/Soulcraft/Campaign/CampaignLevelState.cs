namespace Soulcraft.Campaign
{
    /// <summary>
    /// Specifies the different states of a campaign level.
    /// </summary>
    public enum CampaignLevelState
    {
        /// <summary>
        /// Undefined state.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Level open.
        /// </summary>
        Open = 1,
        /// <summary>
        /// Level solved.
        /// </summary>
        Solved = 2,
        /// <summary>
        /// Level locked.
        /// </summary>
        Locked = 3
    }
}
