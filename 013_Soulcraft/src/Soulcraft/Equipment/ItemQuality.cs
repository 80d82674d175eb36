/*
 * Item quality tiers, with values rising from Common (0) to Legendary (3).
 */
namespace Soulcraft.Equipment
{
    public enum ItemQuality
    {
        Common = 0,
        Rare = 1,
        Epic = 2,
        Legendary = 3
    }
}
