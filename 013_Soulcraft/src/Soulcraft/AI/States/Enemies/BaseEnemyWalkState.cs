using BralaVan;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Soulcraft.Controller;
using Soulcraft.Engine.Pathfinding;
using Soulcraft.Helpers;

namespace Soulcraft.AI.States.Enemies
{
    /// <summary>
    /// The walk state of an enemy: follows a path to its target, finding the path again every
    /// moment, and attacks as soon as one of its skills reaches the target.
    /// </summary>
    public class BaseEnemyWalkState : BaseEnemyState
    {
        /// <summary>
        /// Seconds between two path searches.
        /// </summary>
        public const float RefreshPathTime = 0.5f;

        protected PathNode[] walkPath;
        protected int currentNodeId;
        protected bool reachedLastNode;
        protected Vector target;
        protected float refreshPathTimer;

        protected Pathfinder pathfinder
        {
            get { return Unit.ParentLevel.Pathfinder; }
        }

        protected PathNode nextNode
        {
            // Past the end of the path this gives the last node.
            get { return (currentNodeId + 1 < walkPath.Length) ? walkPath[currentNodeId + 1] : walkPath[walkPath.Length - 1]; }
        }

        /// <summary>
        /// Action called when entering this instance.
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            refreshPathTimer = 0f;
        }

        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            if (Unit.TargetUnit == null || Unit.TargetUnit.IsDead)
            {
                Unit.MovementData = ControllerData.Zero;
                StateMachine.State = Idle;
                return;
            }

            refreshPathTimer += Time.Delta;
            if (refreshPathTimer > RefreshPathTime || firstRun)
            {
                float maxSkillRange;
                if (CheckForSkillUsage(1f, out maxSkillRange))
                {
                    Unit.MovementData = ControllerData.Zero;
                    StateMachine.State = Attack;
                    return;
                }

                walkPath = pathfinder.Find(Unit.Position, Unit.TargetUnit.Position);
                currentNodeId = 0;
                reachedLastNode = false;
                refreshPathTimer = 0f;
                firstRun = false;
            }

            target = reachedLastNode ? Unit.TargetUnit.Position : nextNode.Position;

            Vector direction = target - Unit.Position;
            direction.Z = 0f;

            if (Setup.RenderDebug)
            {
                Box.DrawOutline(target - Vector.Half, target + Vector.Half, Color.Orange);
            }

            float distance = Vector.Distance(new Vector(Unit.Position.X, Unit.Position.Y, 0f), new Vector(target.X, target.Y, 0f));

            // Path nodes count as reached within the pathfinder's distance, the target itself
            // when it is in attack range.
            if (distance <= (reachedLastNode ? Unit.AttackRange : Pathfinder.NodeReachedDistance))
            {
                if (reachedLastNode)
                {
                    Unit.MovementData = ControllerData.Zero;
                    StateMachine.State = Idle;
                    return;
                }

                if (currentNodeId + 1 >= walkPath.Length)
                {
                    reachedLastNode = true;
                }

                currentNodeId++;
            }
            else
            {
                SetControllerData(AngleHelper.AngleFromDirection(direction));
            }
        }

        /// <summary>
        /// Action called when exiting this instance.
        /// </summary>
        public override void OnExit()
        {
            Unit.MovementData = ControllerData.Zero;
        }

        /// <summary>
        /// Sets the enemy's controller data to walk at full speed into the given direction.
        /// </summary>
        /// <param name="directionAngle">The angle to set for the destination's direction.</param>
        protected virtual void SetControllerData(float directionAngle)
        {
            Unit.MovementData = new ControllerData(directionAngle, 1f);
        }

        /// <summary>
        /// Checks whether a skill of the enemy reaches its target.
        /// </summary>
        /// <param name="skillRangeMultiplier">The skill range multiplier to apply when finding an
        /// appropriate skill.</param>
        /// <param name="maxSkillRange">The max skill range of the skill found, if any. Zero if no skill found.</param>
        protected virtual bool CheckForSkillUsage(float skillRangeMultiplier, out float maxSkillRange)
        {
            return Unit.PickNextSkill(skillRangeMultiplier, out maxSkillRange);
        }
    }
}
