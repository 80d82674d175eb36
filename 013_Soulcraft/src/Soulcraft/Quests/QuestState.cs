namespace Soulcraft.Quests
{
    /// <summary>
    /// Represents the different quest states.
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// Inactive is zero and the default state of a new quest.
        /// </summary>
        Inactive,
        Active,
        Solved,
        Failed
    }
}
