namespace Soulcraft.Skills
{
    /// <summary>
    /// Represents a skill delegate.
    /// </summary>
    /// <param name="skill">The skill that should be checked in thix delegate.</param>
    public delegate bool SkillDelegate(ActiveSkill skill);
}
