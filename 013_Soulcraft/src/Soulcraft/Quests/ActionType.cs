/*
 * Player actions, from moving and attacking to skills and potions.
 */
using Delta.Utilities.Xml;

namespace Soulcraft.Quests
{
    public enum ActionType
    {
        Move,
        UseAttack,
        UseAttackCombo,
        UseMagic,
        UseArmor,
        UseMovement,
        UsePotion
    }
}
