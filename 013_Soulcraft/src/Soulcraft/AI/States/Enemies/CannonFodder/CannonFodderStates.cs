namespace Soulcraft.AI.States.Enemies.CannonFodder
{
    /// <summary>
    /// The cannon fodder enemy's idle state.
    /// </summary>
    public class CannonFodderIdleState : BaseEnemyIdleState
    {
    }

    /// <summary>
    /// The cannon fodder enemy's walk state.
    /// </summary>
    public class CannonFodderWalkState : BaseEnemyWalkState
    {
    }

    /// <summary>
    /// The cannon fodder enemy's attack state.
    /// </summary>
    public class CannonFodderAttackState : BaseEnemyAttackState
    {
    }
}
