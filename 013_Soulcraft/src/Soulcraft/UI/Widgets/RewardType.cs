/*
 * Reward kinds: Soul, Xp, Gold, Potion and Item.
 */
namespace Soulcraft.UI.Widgets
{
    public enum RewardType 
    {
        Soul,
        Xp,
        Gold,
        Potion,
        Item,
    }
}
