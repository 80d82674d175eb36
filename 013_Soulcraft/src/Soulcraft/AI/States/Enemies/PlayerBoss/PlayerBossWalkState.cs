using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using BralaVan;
using Delta.Rendering.Basics;
using Soulcraft.AI.States.Enemies;

using Soulcraft.Helpers;
using Soulcraft.Controller;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.AI.States.Enemies.PlayerBoss
{
    /// <summary>
    /// Implements hero's walk state with evasion and aggressive approach behaviors.
    /// A hero can "evade" after being attacked by a target or approach with an aggressive behavior so it
    /// charges at the target from a further distance (the latter as chosen by the idle state).
    /// </summary>
    public class PlayerBossWalkState : BaseEnemyWalkState
    {
        /// <summary>
        /// The current speed factor.
        /// </summary>
        float currentSpeedFactor;

        /// <summary>
        /// The maximum speed factor.
        /// </summary>
        float maximumSpeedFactor;

        /// <summary>
        /// The acceleration time.
        /// </summary>
        float accelerationTime;

        /// <summary>
        /// The time the state has passed. Used when increasing speed factor.
        /// </summary>
        float timePassed;

        /// <summary>
        /// Action called when entering this instance.
        /// </summary>
        public override void OnEntry()
        {
            currentSpeedFactor = 0f;
            timePassed = 0f;

            if (Unit != null)
            {
                maximumSpeedFactor = Unit.AIProperties.MaxSpeedFactor;
                accelerationTime = Unit.AIProperties.AccelerationTime;
            }

            Unit.ResetWeaponSlash();

            base.OnEntry();
        }

        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            if (Unit.IsEvading)
            {
                // Evasion heads away from the target, so TargetUnit must be set whenever IsEvading
                // is true.
                Vector diff = Unit.Position - Unit.TargetUnit.Position;
                // Normalize for more predictable offset
                diff.Normalize();
                // The escape direction is spread randomly within plus or minus half the evasion
                // angle around the straight line away from the target.
                float angle = RandomHelper.RandomFloat(-Unit.AIProperties.EvasionAngle / 2f,
                                  Unit.AIProperties.EvasionAngle / 2f);

                // Standard 2D rotation of the unit direction by the random angle, so the offset
                // length stays one before scaling.
                Vector random = new Vector((float)MathHelper.Cos(angle) * diff.X -
                    (float)MathHelper.Sin(angle) * diff.Y, (float)MathHelper.Sin(angle) * diff.X +
                    (float)MathHelper.Cos(angle) * diff.Y, 0f);

                // Scaling the unit vector makes the evasion target lie EvasionDistance away from
                // the current position.
                random *= Unit.EvasionDistance;
                Vector evasionTarget = Unit.Position + random;

                refreshPathTimer += Time.Delta;

                // The path is rebuilt about every 0.9 seconds; subtracting keeps the remainder so
                // the interval does not drift with frame time.
                if (refreshPathTimer > 0.9f || firstRun)
                {
                    walkPath = pathfinder.Find(Unit.Position, evasionTarget);
                    currentNodeId = 0;
                    refreshPathTimer -= 0.9f;
                    target = evasionTarget;
                    reachedLastNode = false;
                    firstRun = false;
                }

                Vector currentPosition = new Vector(Unit.Position.X, Unit.Position.Y, 0f);
                Vector nextNodePosition = new Vector(nextNode.Position.X, nextNode.Position.Y, 0f);

                float distanceToNode = Vector.Distance(currentPosition, nextNodePosition);

                target = nextNode.Position;

                diff = target - Unit.Position;
                diff.Z = 0f;

                Vector targetXY = new Vector(target.X, target.Y, 0f);
                float distanceToTarget = Vector.Distance(currentPosition, targetXY);

                if (Setup.RenderDebug)
                {
                    Delta.Rendering.Basics.Drawing.Box.DrawOutline(target - Vector.Half, target + Vector.Half, Color.Orange);
                }

                // A node counts as reached within two units on the ground plane.
                bool closeEnough = distanceToTarget <= 2f;

                if (closeEnough)
                {
                    if (reachedLastNode)
                    {
                        Unit.IsEvading = false;
                        StateMachine.State = BaseEnemyState.Idle;
                        Unit.MovementData = ControllerData.Zero;

                        return;
                    }

                    // Reaching the node at the path length marks the end; the next close approach
                    // then ends the evasion.
                    if (currentNodeId == walkPath.Length)
                    {
                        reachedLastNode = true;
                    }

                    currentNodeId++;
                }
                else
                {
                    SetControllerData(AngleHelper.AngleFromDirection(diff));
                }

                // Evasion also ends when the time budget runs out, even if the path is not
                // finished.
                Unit.RemainingEvadeTime -= Time.Delta;

                if (Unit.RemainingEvadeTime <= 0f)
                {
                    Unit.IsEvading = false;
                    StateMachine.State = BaseEnemyState.Idle;
                }
            }
            else
            {
                base.OnUpdate();
            }

            // Time is clamped at the acceleration time so the speed factor tops out at the
            // maximum.
            if ((timePassed += Time.Delta) > accelerationTime)
            {
                timePassed = accelerationTime;
            }

            if (accelerationTime != 0)
            {
                // Speed ramps linearly: with acceleration time 2 and max factor 1.5, after 0.5
                // seconds the factor is 0.375.
                currentSpeedFactor = timePassed / accelerationTime * maximumSpeedFactor;
            }
            else
            {
                // Zero acceleration time means full speed at once and avoids a division by zero.
                currentSpeedFactor = maximumSpeedFactor;
            }
        }

        /// <summary>
        /// Action called when exiting this instance.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Sets the hero's controller data using current speed factor and the specified angle for the direction.
        /// </summary>
        /// <param name="directionAngle">The angle to set for the destination's direction.</param>
        protected override void SetControllerData(float directionAngle)
        {
            Unit.MovementData = new ControllerData(directionAngle, currentSpeedFactor);
        }

        /// <summary>
        /// Checks for skill usage. When the unit is too far from the target and it is feeling aggressive,
        /// then the skill check fails.
        /// </summary>
        /// <param name="skillRangeMultiplier">The skill range multiplier to apply when finding an
        /// appropriate skill.</param>
        /// <param name="maxSkillRange">The max skill range of the skill found, if any. Zero if no skill found.</param>
        protected override bool CheckForSkillUsage(float skillRangeMultiplier, out float maxSkillRange)
        {
            float distanceToTarget =
                Vector.Distance(Unit.Position, Unit.TargetUnit.Position);

            // The base check runs first so maxSkillRange is always set, even when the result is
            // then overridden.
            bool skillFound = base.CheckForSkillUsage(skillRangeMultiplier, out maxSkillRange);

            // A successful aggressive roll at long range makes the unit keep charging instead of
            // casting.
            if (distanceToTarget > Unit.AIProperties.PreferredApproachDistance && RandomHelper.RandomFloat()
                <= Unit.AIProperties.AggressiveChargeChance)
            return false;

            return skillFound;
        }
    }
}
