/*
 * Quest reward levels: NoReward is zero, and Level1 to Level5 equal 1 to 5.
 */
namespace Soulcraft.Quests
{
    public enum QuestRewardLevel
    {
        NoReward = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5
    }
}
