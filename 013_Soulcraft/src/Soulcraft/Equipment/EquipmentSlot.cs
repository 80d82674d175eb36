/*
 * Serializable equipment slots with explicit values 0 to 6, so reordering the members keeps their
 * values.
 */
using System;

namespace Soulcraft.Equipment
{
    [Serializable]
    public enum EquipmentSlot
    {
        Weapon = 0,
        Glove = 1,
        Torso = 2,
        Amulet = 3,
        Gem = 4,
        Boots = 5,
        Greaves = 6
    }
}
