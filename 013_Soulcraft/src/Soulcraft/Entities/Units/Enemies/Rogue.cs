/*
 * Abstract base for melee rogue enemies. It marks the unit as offensive melee and builds a state
 * machine that maps spawn, idle, walk and attack to the shared enemy spawn state and the Roque
 * states. The shorter constructors chain to the full one, defaulting the name to Roque and the
 * orientation to zero, so all paths share this setup.
 */
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Soulcraft.AI.States.Enemies;
using Soulcraft.AI.States.Enemies.Roque;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Entities.Units.Enemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class Rogue : BaseEnemy
    {
        public Rogue()
            : this("Roque", Vector.Zero, Vector.Zero)
        {
        }

        public Rogue(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        {
        }

        public Rogue(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            Type = EnemyType.OffensiveMelee;

            fsm = new StateMachine(this);
            fsm.Add((int)UnitAIStates.Spawn, new BaseEnemySpawnState());
            fsm.Add((int)UnitAIStates.Idle, new RoqueIdleState());
            fsm.Add((int)UnitAIStates.Walk, new RoqueWalkState());
            fsm.Add((int)UnitAIStates.Attack, new RoqueAttackState());
        }
    }
}
