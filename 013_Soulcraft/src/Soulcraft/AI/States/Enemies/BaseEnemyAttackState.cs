using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Controller;
using Soulcraft.Helpers;
using Soulcraft.Skills;

namespace Soulcraft.AI.States.Enemies
{
    /// <summary>
    /// The attack state of an enemy: turns to its target and uses the skill that reaches it.
    /// When no skill reaches the target any more, the enemy goes idle again.
    /// </summary>
    public class BaseEnemyAttackState : BaseEnemyState
    {
        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            if (Unit.TargetUnit == null || Unit.TargetUnit.IsDead)
            {
                Unit.MovementData = ControllerData.Zero;
                StateMachine.State = Idle;
                return;
            }

            Vector direction = Unit.TargetUnit.Position - Unit.Position;
            float angle = AngleHelper.AngleFromDirection(direction);

            // A charging skill is aimed at the target until it is released: the charge strength
            // sets how far into the casting range the skill lands.
            ActiveSkill selectedSkill = Unit.SkillSystem.SelectedSkill;
            if (selectedSkill != null && Unit.SkillSystem.IsCharging)
            {
                float strength = selectedSkill.CastingRange > 0 ?
                    MathHelper.Clamp((direction.Length - selectedSkill.CastingDistanceToTarget) / selectedSkill.CastingRange, 0, 1) : 1;
                Unit.AttackData = new ControllerData(angle, strength);
                return;
            }

            // The running skill ends first.
            if (Unit.SkillSystem.SkillRunning)
            {
                return;
            }

            float maxSkillRange;
            if (Unit.PickNextSkill(1f, out maxSkillRange))
            {
                ActiveSkill skill = Unit.NextSkill;
                Unit.MovementData = new ControllerData(angle, 0f);
                if (skill.NeedsCharge)
                {
                    Unit.SkillSystem.SelectSkill(skill.Type);
                    Unit.AttackData = new ControllerData(angle, 1f);
                }
                else
                {
                    Unit.SkillSystem.ActivateSkill(skill.Type, Unit.TargetUnit.Position);
                }
            }
            else
            {
                Unit.MovementData = ControllerData.Zero;
                Unit.AttackData = ControllerData.Zero;
                StateMachine.State = Idle;
            }
        }

        /// <summary>
        /// Action called when exiting this instance.
        /// </summary>
        public override void OnExit()
        {
            Unit.AttackData = ControllerData.Zero;
        }
    }
}
