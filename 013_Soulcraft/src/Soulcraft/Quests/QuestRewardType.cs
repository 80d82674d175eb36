using System;

namespace Soulcraft.Quests
{
    /// <summary>
    /// Represents the different reward types for a quest.
    /// </summary>
    public enum QuestRewardType
    {
        /// <summary>
        /// Values zero to four match the first five members of ChestType.
        /// </summary>
        Random = 0,
        Potion = 1,
        XP = 2,
        Soul = 3,
        Gold = 4
    }
}
