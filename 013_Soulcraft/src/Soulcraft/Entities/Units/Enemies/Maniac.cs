/*
 * Abstract base for maniac enemies. It marks the unit as suicidal and builds a state machine that
 * maps spawn, idle, walk and attack to the shared enemy spawn state and the maniac-specific
 * states. The shorter constructors chain to the full one, defaulting the name to Maniac and the
 * orientation to zero, so every path ends with the same state setup.
 */
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Soulcraft.AI.States.Enemies;
using Soulcraft.AI.States.Enemies.Maniac;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Entities.Units.Enemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class Maniac : BaseEnemy
    {
        public Maniac()
            : this("Maniac", Vector.Zero, Vector.Zero)
        {
        }

        public Maniac(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        {
        }

        public Maniac(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            Type = EnemyType.Suicidal;

            fsm = new StateMachine(this);
            fsm.Add((int)UnitAIStates.Spawn, new BaseEnemySpawnState());
            fsm.Add((int)UnitAIStates.Idle, new ManiacIdleState());
            fsm.Add((int)UnitAIStates.Walk, new ManiacWalkState());
            fsm.Add((int)UnitAIStates.Attack, new ManiacAttackState());
        }
    }
}
