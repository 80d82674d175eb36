/*
 * Abstract base for tank enemies. It marks the unit as defensive and builds a state machine that
 * maps spawn, idle, walk and attack to the shared enemy spawn state and the tank-specific states.
 * The shorter constructors chain to the full one, defaulting the name to Tank and the orientation
 * to zero, so all paths share this setup.
 */
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Soulcraft.AI.States.Enemies;
using Soulcraft.AI.States.Enemies.Tank;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Entities.Units.Enemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class Tank : BaseEnemy
    {
        public Tank()
            : this("Tank", Vector.Zero, Vector.Zero)
        {
        }

        public Tank(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        {
        }

        public Tank(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            Type = EnemyType.Defensive;

            fsm = new StateMachine(this);
            fsm.Add((int)UnitAIStates.Spawn, new BaseEnemySpawnState());
            fsm.Add((int)UnitAIStates.Idle, new TankIdleState());
            fsm.Add((int)UnitAIStates.Walk, new TankWalkState());
            fsm.Add((int)UnitAIStates.Attack, new TankAttackState());
        }
    }

}
