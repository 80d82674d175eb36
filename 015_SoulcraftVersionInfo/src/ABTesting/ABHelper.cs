/*
 * Places users into A/B test groups by taking the remainder of the user id.
 */
namespace SoulcraftVersionInfo.ABTesting
{
    public static class ABHelper
    {
        public const int PermanentHelpersCount = 2;

        public static int GetGroup(long userId, int groupCount)
        {
            // Example: id 7 with 3 groups gives 1; negative ids give negative groups.
            return (int)(userId % groupCount);
        }
    }
}
