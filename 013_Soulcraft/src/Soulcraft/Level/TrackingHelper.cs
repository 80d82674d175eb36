
namespace Soulcraft.Level
{
  public static class TrackingHelper
  {
    // The location id takes the lower five bits, the level type the bits above
    public static int CombineToParam1(LevelType levelType, int locationId)
    {
      // Only the low five bits of locationId survive, so ids 0..31 map one-to-one; e.g. level type
      // 2 with location 3 gives 2 << 5 | 3 = 67.
      return ((int)levelType) << 5 | (locationId & 0x01F);
    }
  }
}
