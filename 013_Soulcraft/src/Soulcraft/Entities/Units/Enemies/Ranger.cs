/*
 * Abstract base for ranged enemies. It marks the unit as offensive and builds a state machine that
 * maps spawn, idle, walk and attack to the shared enemy spawn state and the ranger-specific
 * states. The shorter constructors chain to the full one, defaulting the name to Axemaster and the
 * orientation to zero.
 */
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Soulcraft.AI.States.Enemies;
using Soulcraft.AI.States.Enemies.Ranger;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Entities.Units.Enemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class Ranger : BaseEnemy
    {
        /// <summary>
        /// Not assigned in this class; left for subclasses to set.
        /// </summary>
        protected string projectileEffectName;

        public Ranger()
            : this("Axemaster", Vector.Zero, Vector.Zero)
        {
        }

        public Ranger(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        {
        }

        public Ranger(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            Type = EnemyType.Offensive;

            fsm = new StateMachine(this);
            fsm.Add((int)UnitAIStates.Spawn, new BaseEnemySpawnState());
            fsm.Add((int)UnitAIStates.Idle, new RangerIdleState());
            fsm.Add((int)UnitAIStates.Walk, new RangerWalkState());
            fsm.Add((int)UnitAIStates.Attack, new RangerAttackState());
        }
    }
}
