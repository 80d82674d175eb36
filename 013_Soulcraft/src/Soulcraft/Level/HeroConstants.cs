/*
 * Game modes and locations. GameMode starts at 1 and has no zero member, so a default GameMode
 * holds 0 and prints as 0. LocationId uses 0 for Tutorial and numbers the cities 1 to 9.
 */
namespace Soulcraft.Level
{
    public enum GameMode : int
    {
        Arena                   = 1,
        Run                     = 2,
        Hellgate                = 3,
        Defense                 = 4,
        Boss                    = 5,
        Survival                = 6
    }

    public enum LocationId : int
    {
        Tutorial                = 0,
        China                   = 1,
        Egypt                   = 2,
        Hamburg                 = 3,
        Cambodia                = 4,
        NewYork                 = 5,
        Venice                  = 6,
        Moscow                  = 7,
        Rome                    = 8,
        Tokyo = 9
    }
}
