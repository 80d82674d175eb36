namespace Soulcraft.AI.States.Enemies.Ranger
{
    /// <summary>
    /// The ranger's idle state.
    /// </summary>
    public class RangerIdleState : BaseEnemyIdleState
    {
    }

    /// <summary>
    /// The ranger's walk state.
    /// </summary>
    public class RangerWalkState : BaseEnemyWalkState
    {
    }

    /// <summary>
    /// The ranger's attack state.
    /// </summary>
    public class RangerAttackState : BaseEnemyAttackState
    {
    }
}
