using Soulcraft.Entities.Units.Enemies;

namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// A enemy delegate.
    /// </summary>
    /// <param name="enemy">The enemy that should be checked in the delegate call.</param>
    /// <returns>True if delegate call was successful, otherwise false.</returns>
    public delegate bool EnemyDelegate(BaseEnemy enemy);
}
