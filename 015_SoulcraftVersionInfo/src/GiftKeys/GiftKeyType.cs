/*
 * Lists the gift key kinds; Unknown is 0, so an unset value reads as Unknown.
 */
namespace SoulcraftVersionInfo.GiftKeys
{
    public enum GiftKeyType
    {
        Unknown       = 0,
        GoldPackage   = 1,
    }
}
