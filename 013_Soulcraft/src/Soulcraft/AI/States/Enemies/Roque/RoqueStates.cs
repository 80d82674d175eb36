namespace Soulcraft.AI.States.Enemies.Roque
{
    /// <summary>
    /// The rogue's idle state.
    /// </summary>
    public class RoqueIdleState : BaseEnemyIdleState
    {
    }

    /// <summary>
    /// The rogue's walk state.
    /// </summary>
    public class RoqueWalkState : BaseEnemyWalkState
    {
    }

    /// <summary>
    /// The rogue's attack state.
    /// </summary>
    public class RoqueAttackState : BaseEnemyAttackState
    {
    }
}
