/*
 * A practice target built as an enemy: a demon on team Enemy1, marked global and not stunnable,
 * with crate-hit and loot sounds. Damage goes through the normal enemy path, and when its get-hit
 * animation completes the doll switches back to Idle before the base animation handling runs.
 */
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Models.Animations;
using Delta.Utilities.Datatypes;
using Soulcraft.AI.States.Enemies;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Level;
using Soulcraft.Skills;

namespace Soulcraft.Entities.Units.Enemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class TrainingDoll : BaseEnemy
    {
        #region Constructors and Destructors

        public TrainingDoll()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public TrainingDoll(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public TrainingDoll(Vector setPosition, Vector setOrientation)
            : base("TrainingDoll", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            Team = UnitTeam.Enemy1;
            IsGlobal = true;
            Stunable = false;

            // If theunit can bestunned or not.
            Stunable = false;

            HitSoundName = "hit_crate";
            dieSoundName = "status_loot_treasure";
        }

        #endregion Constructors and Destructors

        #region Methods

        /// <summary>
        /// Forwards to the base with the same arguments, so the doll takes damage exactly like a
        /// plain enemy.
        /// </summary>
        public override void TakeDamage(ICaster dealer, Damage damage, bool showGetHit = true)
        {
            base.TakeDamage(dealer, damage, showGetHit);
        }

        /// <summary>
        /// Only the first animation of the active group is checked; any other finished animation
        /// goes straight to the base handling, which runs in every case after the Idle switch.
        /// </summary>
        protected override void OnCompleteAnimation(AnimationData finishedAnimation)
        {
            // Get hit animation ended?
            if (Model.ActiveAnimationGroup != null && Model.ActiveAnimationGroup[0].Name == "GetHit")
            {
                Model.PlayAnimation("Idle");
            }

            base.OnCompleteAnimation(finishedAnimation);
        }

        #endregion Methods
    }
}
