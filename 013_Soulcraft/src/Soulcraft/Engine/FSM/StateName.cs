using Soulcraft.Entities.Units;

namespace Soulcraft.Engine.FSM
{
    /// <summary>
    /// Keys under which units add their states to a <see cref="StateMachine"/>. Each value is the
    /// <see cref="UnitAIStates"/> value it stands for, so a unit's AIState reads the running state.
    /// </summary>
    public enum StateName
    {
        EnemySpawn = UnitAIStates.Spawn,

        CannonFodderIdle = UnitAIStates.Idle,
        CannonFodderWalk = UnitAIStates.Walk,
        CannonFodderAttack = UnitAIStates.Attack,

        BossIdle = UnitAIStates.Idle,
        BossWalk = UnitAIStates.Walk,
        BossAttack = UnitAIStates.Attack,

        HealerIdle = UnitAIStates.Idle,
        HealerWalk = UnitAIStates.Walk,
        HealerHeal = UnitAIStates.Heal,

        MageIdle = UnitAIStates.Idle,
        MageWalk = UnitAIStates.Walk,
        MageAttack = UnitAIStates.Attack,

        PetIdle = UnitAIStates.Idle,
        Walk = UnitAIStates.Walk,
    }
}
