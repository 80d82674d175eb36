namespace Soulcraft.AI.States.Enemies.Maniac
{
    /// <summary>
    /// The maniac's idle state.
    /// </summary>
    public class ManiacIdleState : BaseEnemyIdleState
    {
    }

    /// <summary>
    /// The maniac's walk state.
    /// </summary>
    public class ManiacWalkState : BaseEnemyWalkState
    {
    }

    /// <summary>
    /// The maniac's attack state.
    /// </summary>
    public class ManiacAttackState : BaseEnemyAttackState
    {
    }
}
