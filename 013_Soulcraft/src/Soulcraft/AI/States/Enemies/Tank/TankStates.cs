namespace Soulcraft.AI.States.Enemies.Tank
{
    /// <summary>
    /// The tank's idle state.
    /// </summary>
    public class TankIdleState : BaseEnemyIdleState
    {
    }

    /// <summary>
    /// The tank's walk state.
    /// </summary>
    public class TankWalkState : BaseEnemyWalkState
    {
    }

    /// <summary>
    /// The tank's attack state.
    /// </summary>
    public class TankAttackState : BaseEnemyAttackState
    {
    }
}
