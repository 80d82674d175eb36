/*
 * Quest kinds: Default has value zero and Tutorial has value one.
 */
namespace Soulcraft.Quests
{
    public enum QuestType
    {
        Default,
        Tutorial
    }
}
