/*
 * Abstract base for mage enemies. It marks the unit as offensive and builds a state machine that
 * maps spawn, idle, walk and attack to the shared enemy spawn state and the mage-specific states.
 * The parameterless and two-argument constructors chain to the full one, defaulting the name to
 * Mage and the orientation to zero, and concrete subclasses supply the name.
 */
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Soulcraft.AI.States.Enemies;
using Soulcraft.AI.States.Enemies.Mage;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Entities.Units.Enemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class Mage : BaseEnemy
    {
        public Mage()
            : this("Mage", Vector.Zero, Vector.Zero)
        {
        }

        public Mage(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        {
        }

        public Mage(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            Type = EnemyType.Offensive;

            fsm = new StateMachine(this);
            fsm.Add((int)UnitAIStates.Spawn, new BaseEnemySpawnState());
            fsm.Add((int)UnitAIStates.Idle, new MageIdleState());
            fsm.Add((int)UnitAIStates.Walk, new MageWalkState());
            fsm.Add((int)UnitAIStates.Attack, new MageAttackState());
        }
    }
}
