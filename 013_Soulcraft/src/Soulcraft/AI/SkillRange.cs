/*
 * Gives skill reach: Short (0, the default), Medium or Long.
 */
namespace Soulcraft.AI
{
    public enum SkillRange
    {
        Short,
        Medium,
        Long
    }
}
