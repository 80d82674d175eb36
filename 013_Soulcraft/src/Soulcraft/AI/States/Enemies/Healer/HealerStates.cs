using Delta.Utilities.Datatypes;
using Soulcraft.Controller;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;

namespace Soulcraft.AI.States.Enemies.Healer
{
    /// <summary>
    /// The healer's idle state. A healer looks for a wounded ally: one its skill reaches is
    /// healed, one farther away is walked to. Other enemies that use these states cast their
    /// skill on their allies at once.
    /// </summary>
    public class HealerIdleState : BaseEnemyIdleState
    {
        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            BaseHealer healer = Unit as BaseHealer;
            if (healer == null)
            {
                StateMachine.State = Heal;
                return;
            }

            BaseUnit healingTarget = healer.GetHealingTarget(false);
            if (healingTarget != null)
            {
                Unit.TargetUnit = healingTarget;
                StateMachine.State = Heal;
                return;
            }

            healingTarget = healer.GetHealingTarget(true);
            if (healingTarget != null)
            {
                Unit.TargetUnit = healingTarget;
                StateMachine.State = Walk;
            }
        }
    }

    /// <summary>
    /// The healer's walk state: walks to the wounded ally until its skill reaches one.
    /// </summary>
    public class HealerWalkState : BaseEnemyWalkState
    {
        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            BaseHealer healer = Unit as BaseHealer;
            if (healer != null && healer.GetHealingTarget(false) != null)
            {
                Unit.MovementData = ControllerData.Zero;
                StateMachine.State = Heal;
                return;
            }

            base.OnUpdate();
        }

        /// <summary>
        /// A healer never attacks on its way.
        /// </summary>
        protected override bool CheckForSkillUsage(float skillRangeMultiplier, out float maxSkillRange)
        {
            maxSkillRange = 0;
            return false;
        }
    }

    /// <summary>
    /// The healer's heal state: casts its skill on the wounded ally in reach, or on the caster's
    /// own position for skills that work on all allies around it, and goes idle when nobody in
    /// reach needs it.
    /// </summary>
    public class HealerHealState : BaseEnemyState
    {
        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            if (Unit.SkillSystem.SkillRunning || Unit.SkillSystem.SelectedSkill == null)
            {
                return;
            }

            BaseHealer healer = Unit as BaseHealer;
            BaseUnit healingTarget = healer != null ? healer.GetHealingTarget(false) : null;
            if (healer != null && healingTarget == null)
            {
                StateMachine.State = Idle;
                return;
            }

            Vector targetPosition = healingTarget != null ? healingTarget.Position : Unit.Position;
            if (healingTarget != null)
            {
                Unit.MovementData = new ControllerData(AngleHelper.AngleFromDirection(targetPosition - Unit.Position), 0f);
            }

            Unit.SkillSystem.ActivateSkill(Unit.SkillSystem.SelectedSkill.Type, targetPosition);
        }
    }
}
