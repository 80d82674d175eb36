/*
 * Walk state that moves a player along a path from the level's pathfinder toward TargetPosition.
 * It steers at one path node at a time and then at the target itself. For AI-controlled players,
 * every half second it either switches to attack when a skill can be used or rebuilds the path
 * toward the target unit's current position. Steering is written to MovementData, and reaching the
 * destination switches to idle.
 */
using BralaVan;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

using Soulcraft.Controller;
using Soulcraft.Engine.FSM;
using Soulcraft.Engine.Pathfinding;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;

namespace Soulcraft.AI.States.Player
{
    public class PlayerWalkState : State
    {
        private BasePlayer player;

        /// <summary>
        /// walkPath and currentNodeId are reset together in OnEntry and on every re-path.
        /// currentNodeId may run past the end of the path, which nextNode tolerates.
        /// </summary>
        protected PathNode[] walkPath;
        protected int currentNodeId;
        private bool reachedLastNode;

        private Vector target;

        protected Pathfinder pathfinder
        {
            get { return Unit.ParentLevel.Pathfinder; }
        }

        protected PathNode currentNode
        {
            get { return walkPath[currentNodeId]; }
        }
        protected PathNode nextNode
        {
            // Clamps to the last node, so once the final node is passed it keeps returning that
            // node.
            get { return (currentNodeId + 1 < walkPath.Length) ? walkPath[currentNodeId + 1] : walkPath[walkPath.Length - 1]; }
        }
        protected PathNode endNode
        {
            get { return walkPath[walkPath.Length - 1]; }
        }

        /// <summary>
        /// When the player is not AI-controlled, OnEntry paths to whatever value this already
        /// holds.
        /// </summary>
        public Vector TargetPosition { get; set; }

        /// <summary>
        /// Start time for the speed ramp. It is not reset on re-path, so the ramp runs once per
        /// entry.
        /// </summary>
        private long entryTime;

        public PlayerWalkState(BasePlayer setPlayer) : base()
        {
            player = setPlayer;
        }

        public override void OnEntry()
        {
            if (player.AIControlled && Unit.TargetUnit != null)
            {
                TargetPosition = Unit.TargetUnit.Position;
            }

            walkPath = pathfinder.Find(Unit.Position, TargetPosition);

            currentNodeId = 0;
            target = TargetPosition;

            reachedLastNode = false;

            entryTime = Time.Milliseconds;
        }

        public override void OnUpdate()
        {
            if (Time.CheckEvery(0.5f))
            {
                if (player.AIControlled && Unit.TargetUnit != null)
                {
                    float maxDistance = 0;
                    if (Unit.PickNextSkill(0.8f, out maxDistance))
                    {
                        Unit.MovementData = ControllerData.Zero;
                        StateMachine.State = 3;//Go to attack state
                        return;
                    }
                    else
                    {
                        TargetPosition = Unit.TargetUnit.Position;
                        walkPath = pathfinder.Find(Unit.Position, TargetPosition);

                        currentNodeId = 0;
                        target = TargetPosition;

                        reachedLastNode = false;
                    }
                }
            }

            if (reachedLastNode)
            {
                target = TargetPosition;
            }
            else
            {
                // Until the path is finished, the unit heads for the node after currentNodeId.
                target = nextNode.Position;
            }

            Vector direction = target - Unit.Position;
            // Height is dropped here and in the distance below, so the unit's Z does not affect
            // direction or arrival.
            direction.Z = 0;

            if (Setup.RenderDebug)
            {
                Box.DrawOutline(target - Vector.Half, target + Vector.Half, Delta.Utilities.Datatypes.Color.Orange);
            }

            Vector unitPos = new Vector(Unit.Position.X, Unit.Position.Y, 0);
            Vector tar = new Vector(target.X, target.Y, 0);
            float length = Vector.Distance(unitPos, tar);

            // Intermediate nodes count as reached within 3 units, and the final target within 80%
            // of AttackRange. For example, AttackRange 10 stops the unit at 8 units.
            if (length <= ((reachedLastNode) ? (Unit.AttackRange * 0.8) : 3))
            {
                if (reachedLastNode)
                {
                    Unit.MovementData = ControllerData.Zero;
                    StateMachine.State = 1;//enter the idle state
                }
                else
                {
                    // Trace with a 3-node path: arrivals move currentNodeId 0→1→2→3. From index 2
                    // on, nextNode returns the last node, and the arrival seen at index 3 sets
                    // reachedLastNode.
                    if (currentNodeId == walkPath.Length)
                    {
                        reachedLastNode = true;
                    }

                    currentNodeId++;
                }
            }
            else
            {
                // Speed ramps linearly over the first second after entry: 500 ms in gives 0.5, and
                // anything past 1000 ms gives 1.
                Unit.MovementData = new ControllerData(AngleHelper.AngleFromDirection(direction), MathHelper.Clamp(((Time.Milliseconds - entryTime) / 1000f), 0, 1));
            }
        }

        public override void OnExit()
        {
        }
    }
}
