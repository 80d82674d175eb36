/*
 * Interstitial moments: before a game, or after a victory or a defeat.
 */
namespace Soulcraft.Engine
{
    public enum IntersticialUsageType
    {
        PreGame,
        PostGameVictory,
        PostGameDefeat
    }
}
