namespace Soulcraft.AI.States.Enemies.Boss
{
    /// <summary>
    /// The boss's idle state.
    /// </summary>
    public class BossIdleState : BaseEnemyIdleState
    {
    }

    /// <summary>
    /// The boss's walk state.
    /// </summary>
    public class BossWalkState : BaseEnemyWalkState
    {
    }

    /// <summary>
    /// The boss's attack state.
    /// </summary>
    public class BossAttackState : BaseEnemyAttackState
    {
    }
}
