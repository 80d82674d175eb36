/*
 * Drives a player boss during its attack: after the base attack update, each frame it steers the
 * unit straight at its target, but only when a target exists and the queued skill allows movement.
 */
using System;
using Delta.Utilities;
using Delta.Utilities.Datatypes;

using Soulcraft.AI.States.Enemies;
using Soulcraft.Level;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;
using Soulcraft.Helpers;

using Soulcraft.Effects;

namespace Soulcraft.AI.States.Enemies.PlayerBoss
{
    /// <summary>
    /// The player boss attack state.
    /// </summary>
    public class PlayerBossAttackState : BaseEnemyAttackState
    {
        /// <summary>
        /// Action called when entering this instance.
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();
        }

        /// <summary>
        /// Action called when updating this instance.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (Unit != null)
            {
                if (Unit.NextSkill.AllowMovement)
                {
                    if (Unit.TargetUnit != null)
                    {
                        // Z is zeroed on both points so the heading is taken on the ground plane
                        // only; unit (0,0,5) and target (3,4,0) give diff (3,4,0).
                        Vector enemyPos = new Vector(Unit.Position.X, Unit.Position.Y, 0f);
                        Vector targetPos = new Vector(Unit.TargetUnit.Position.X, Unit.TargetUnit.Position.Y, 0f);

                        Vector diff = targetPos - enemyPos;

                        float distance = Vector.Distance(enemyPos, targetPos);

                        // Speed is the hero's MaxSpeedFactor at once, with no acceleration ramp
                        // like the walk state's.
                        Unit.MovementData = new Controller.ControllerData(AngleHelper.AngleFromDirection(diff), Unit.AIProperties.MaxSpeedFactor);
                    }

                    
                }
            }
        }

        /// <summary>
        /// Action called when exiting this instance.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
        }
    }
}
