/*
 * Kinds of in-game hints for the skill buttons, potion, health, mana, menu and both sticks.
 */
using Delta;

namespace Soulcraft.Level
{
    public enum HintType
    {
        ArmorSkillHint,
        MovementSkillHint,
        WeaponAndMagicSkillHint,
        PotionHint,
        HealthHint,
        ManaHint,
        MenuHint,
        MovementStickHint,
        AttackStickHint,
        MagicSkillButtonHint
    }
}
