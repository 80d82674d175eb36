/*
 * Drives an AI player's attack state on each update. It aims a skill that is charging at the
 * target, or picks and fires the next skill while facing the target. It hands control back to idle
 * when there is no target, no usable skill, or the target has died. Results go into the unit's
 * AttackData and MovementData rather than acting directly.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

using Soulcraft.Controller;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Skills;

namespace Soulcraft.AI.States.Player
{
    public class PlayerAttackState : State
    {
        private BasePlayer player;

        public PlayerAttackState(BasePlayer setPlayer) : base()
        {
            player = setPlayer;
        }

        public override void OnEntry()
        {
        }

        public override void OnUpdate()
        {
            // Checked first because every later step reads TargetUnit.Position.
            if (Unit.TargetUnit == null)
            {
                Unit.MovementData = ControllerData.Zero;
                StateMachine.State = 1;//Go to idle
                return;
            }

            // While charging, this branch returns before the death check, so a dead target is only
            // noticed once charging ends.
            if (Unit.SkillSystem.SelectedSkill != null && Unit.SkillSystem.IsCharging)
            {
                float distance = Vector.Distance(Unit.Position, Unit.TargetUnit.Position);
                Vector direction = Unit.TargetUnit.Position - Unit.Position;

                // Charge strength grows with distance beyond the skill's casting distance and is
                // clamped to 0..1. Example: distance 12, CastingDistanceToTarget 2 and
                // CastingRange 20 give (12 − 2) / 20 = 0.5. Any distance under 2 gives 0.
                float val = MathHelper.Min(1, MathHelper.Max(0, distance - Unit.SkillSystem.SelectedSkill.CastingDistanceToTarget) / Unit.SkillSystem.SelectedSkill.CastingRange);

                Unit.AttackData = new ControllerData(AngleHelper.AngleFromDirection(direction), val);
                return;
            }
            else
            {
                float maxDistance = 0;
                if (Unit.PickNextSkill(1f, out maxDistance))
                {
                    ActiveSkill info = Unit.NextSkill;
                    if (info != null)
                    {
                        Unit.SkillSystem.UseAbility(info.Type);

                        // Charged skills start with full-strength attack input. Once IsCharging is
                        // set, the branch above does the aiming on later updates.
                        if (info.NeedsCharge)
                        {
                            Unit.AttackData = new ControllerData(0, 1);
                        }

                        // A speed of zero turns the unit toward the target without moving it.
                        Vector direction = Unit.TargetUnit.Position - Unit.Position;
                        //set movement data to target
                        Unit.MovementData = new ControllerData(AngleHelper.AngleFromDirection(direction), 0.0f);
                    }
                }
                else
                {
                    Unit.MovementData = ControllerData.Zero;
                    StateMachine.State = 1;//Go to idle
                    return;
                }
            }

            if (Unit.TargetUnit.IsDead)
            {
                Unit.MovementData = ControllerData.Zero;
                StateMachine.State = 1;//Go to idle
            }
        }

        public override void OnExit()
        {
        }
    }
}
