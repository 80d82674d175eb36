using Delta.Utilities.Datatypes;
using Soulcraft.Controller;

namespace Soulcraft.AI.States.Enemies
{
    /// <summary>
    /// The idle state of an enemy: picks a target and attacks it when one of its skills reaches
    /// it, otherwise walks toward it.
    /// </summary>
    public class BaseEnemyIdleState : BaseEnemyState
    {
        /// <summary>
        /// Action called when entering this instance.
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            Unit.MovementData = ControllerData.Zero;
        }

        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            Unit.PickTarget();
            if (Unit.TargetUnit != null && !Unit.TargetUnit.IsDead)
            {
                float distance = Vector.Distance(Unit.Position, Unit.TargetUnit.Position);
                float range;
                Unit.PickNextSkill(1f, out range);

                DecideAttackOrApproach(distance, range);
            }

            base.OnUpdate();
        }

        /// <summary>
        /// Decides if the enemy should approach the target or stay in a place and attack.
        /// </summary>
        /// <param name="distance">Distance to target.</param>
        /// <param name="range">Max attack range.</param>
        protected virtual void DecideAttackOrApproach(float distance, float range)
        {
            StateMachine.State = distance < range ? Attack : Walk;
        }
    }
}
