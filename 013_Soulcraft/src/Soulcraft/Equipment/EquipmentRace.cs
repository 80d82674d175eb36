/*
 * Serializable equipment races whose implicit values 0, 1 and 2 follow declaration order.
 */
using System;

namespace Soulcraft.Equipment
{
    [Serializable]
    public enum EquipmentRace
    {
        Human, 
        Angel,
        Demon
    }
}
