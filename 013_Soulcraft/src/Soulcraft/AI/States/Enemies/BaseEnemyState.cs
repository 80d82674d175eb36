using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Units;

namespace Soulcraft.AI.States.Enemies
{
    /// <summary>
    /// Base of the enemy states. Holds the keys under which the enemies add their states to
    /// their <see cref="StateMachine"/>, so a state can switch to another one by its key.
    /// </summary>
    public abstract class BaseEnemyState : State
    {
        public const int Spawn = (int)UnitAIStates.Spawn;
        public const int Idle = (int)UnitAIStates.Idle;
        public const int Walk = (int)UnitAIStates.Walk;
        public const int Attack = (int)UnitAIStates.Attack;
        public const int Heal = (int)UnitAIStates.Heal;

        /// <summary>
        /// True from entering the state until its first update is done.
        /// </summary>
        protected bool firstRun;

        /// <summary>
        /// Action called when entering this instance.
        /// </summary>
        public override void OnEntry()
        {
            firstRun = true;
        }

        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            firstRun = false;
        }

        /// <summary>
        /// Action called when exiting this instance.
        /// </summary>
        public override void OnExit()
        {
        }
    }
}
