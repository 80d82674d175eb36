using Delta.Utilities.Datatypes;
using BralaVan;
using Delta.Utilities.Helpers;
using Soulcraft.AI.States.Enemies;

namespace Soulcraft.AI.States.Enemies.PlayerBoss
{
    /// <summary>
    /// Represents the player boss's idle state. Same as BaseEnemyIdleState except it has the ability to evade.
    /// The hero has different evasion chances based on range to target. If a hero is close to the target,
    /// it is unlikely to run away. Medium and far ranges allow for more frequent evasions.
    /// </summary>
    public class PlayerBossIdleState : BaseEnemyIdleState
    {
        /// <summary>
        /// Action called when entering this instance.
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            Unit.ResetWeaponSlash();

            if (Unit.Model != null)
            {
                Unit.Model.BlendAnimation("Idle", true);
            }
        }

        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            // The evade roll happens at most once a second, plus on the first run, so the chance
            // is per second and not per frame.
            if (Time.CheckEvery(1.0f) || firstRun)
            {
                // Without a target the distance is set just past EvadeMaxRange, which makes
                // EvadeChance return zero.
                float distance = Unit.TargetUnit == null ? Unit.AIProperties.EvadeMaxRange + 1f :
                    Vector.Distance(Unit.Position, Unit.TargetUnit.Position);

                // No evasion is rolled while a skill combo is active, so combos are not broken off
                // by running away.
                if (Unit.ActiveCombo == null)
                {
                    if (RandomHelper.RandomFloat() <= Unit.AIProperties.EvadeChance(distance))
                    {
                        Unit.SetEvading(distance);

                        // Evasion is carried out by the walk state, which checks IsEvading.
                        StateMachine.State = BaseEnemyState.Walk;

                        firstRun = false;

                        return;
                    }
                }
            }

            base.OnUpdate();
        }

        /// <summary>
        /// Action called when exiting this instance.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Decides if hero should approach the target or stay in a place and attack.
        /// </summary>
        /// <param name="distance">Distance to target.</param>
        /// <param name="range">Max attack range.</param>
        protected override void DecideAttackOrApproach(float distance, float range)
        {
            // Only targets farther than the preferred approach distance can trigger an aggressive
            // charge instead of the base decision.
            if (distance > Unit.AIProperties.PreferredApproachDistance &&
                RandomHelper.RandomFloat() <= Unit.AIProperties.AggressiveChargeChance)
            {
                StateMachine.State = BaseEnemyState.Walk;

                return;
            }

            base.DecideAttackOrApproach(distance, range);
        }
    }
}
