/*
 * Idle state for a player. In demo mode it fails the level after 15 seconds of idling. For
 * AI-controlled players it picks a target each update and switches to attack when within
 * AttackRange, or to walking otherwise.
 */
using BralaVan;
using Delta.Utilities.Datatypes;

using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Units.Player;

namespace Soulcraft.AI.States.Player
{
    public class PlayerIdleState : State
    {
        private BasePlayer player;
        /// <summary>
        /// Time.Milliseconds when idling began. 0 means the timer has not started. It is cleared
        /// only by the transitions this state makes.
        /// </summary>
        private long enteredIdleState;

        public PlayerIdleState(BasePlayer setPlayer) : base()
        {
            player = setPlayer;
        }

        public override void OnEntry()
        {
        }

        public override void OnUpdate()
        {
            if (player.DemoMode)
            {
                if (enteredIdleState <= 0)
                {
                    enteredIdleState = Time.Milliseconds;
                }

                // Example: if idling started at 40000 ms, the level fails once the clock passes
                // 55000 ms.
                if (Time.Milliseconds - enteredIdleState > 15000)
                {
                    player.ParentLevel.LevelFailed = true;
                }
            }

            if (player.AIControlled)
            {
                Unit.PickTarget();
                // A missing or dead target leaves the unit idle and lets the demo timer keep
                // running.
                if (Unit.TargetUnit != null && !Unit.TargetUnit.IsDead)
                {
                    float distance = Vector.Distance(Unit.Position, Unit.TargetUnit.Position);

                    if (distance < Unit.AttackRange)
                    {
                        enteredIdleState = 0;
                        StateMachine.State = 3;//Go to attack state
                        return;
                    }
                    else
                    {
                        enteredIdleState = 0;
                        StateMachine.State = 2;//Go to walk state
                    }
                }
            }
        }

        public override void OnExit()
        {
        }
    }
}
