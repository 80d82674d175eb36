namespace Soulcraft.AI.States.Enemies.Mage
{
    /// <summary>
    /// The mage's idle state.
    /// </summary>
    public class MageIdleState : BaseEnemyIdleState
    {
    }

    /// <summary>
    /// The mage's walk state.
    /// </summary>
    public class MageWalkState : BaseEnemyWalkState
    {
    }

    /// <summary>
    /// The mage's attack state.
    /// </summary>
    public class MageAttackState : BaseEnemyAttackState
    {
    }
}
