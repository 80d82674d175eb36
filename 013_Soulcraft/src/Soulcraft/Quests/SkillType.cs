namespace Soulcraft.Quests
{
    /// <summary>
    /// Represents the different skill types.
    /// </summary>
    public enum SkillType
    {
        /// <summary>
        /// Any is zero and the default.
        /// </summary>
        Any,
        Slot,
        Specific,
        Enemy
    }
}
