/*
 * Saves the target from one killing blow. The first hit that would leave the target at 1 health or
 * less is cancelled, health is pinned at 1, and an invincibility window opens. TakeDamage arms the
 * window, and Tick advances it and keeps Invincible set until LastStandDuration has passed.
 * Activate resets both the timer and the one-use flag, so each activation grants exactly one save.
 */
using BralaVan;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Level;

namespace Soulcraft.AttributeModifiers.SkinBuffs
{
    public class LastStandBuff : BaseBuff
    {
        /// <summary>
        /// Length of the invincibility window, counted in the same units as Time.Delta.
        /// </summary>
        private const float LastStandDuration = 5.0f;
        private bool isConsumed;
        private float lastStandActiveTimer;

        public LastStandBuff()
            : base("Last Stand", null, TargetType.SpellOnly)
        {
            AttachToHeadbone = true;
        }

        #region Overridden methods
        public override bool Activate(BaseUnit target)
        {
            if (target == null || !base.Activate(target))
            {
                return false;
            }

            // A value of -1 marks the timer as idle; Tick only counts while it is 0 or above.
            lastStandActiveTimer = -1.0f;
            isConsumed = false;

            return true;
        }

        public override void Tick()
        {
            base.Tick();

            if (lastStandActiveTimer >= 0.0f)
            {
                lastStandActiveTimer += Time.Delta;

                // Set again on every tick of the window, so the flag stays on for its whole
                // length.
                Target.BuffProperties.Invincible = true;

                if (lastStandActiveTimer >= LastStandDuration)
                {
                    // Returns the timer to idle; isConsumed stays true, so no second save happens
                    // until the next Activate.
                    lastStandActiveTimer = -1.0f;
                    return;
                }
            }
        }

        public override Damage TakeDamage(Skills.ICaster dealer, Damage damage)
        {
            Damage modifiedDamage = base.TakeDamage(dealer, damage);

            // The check uses the damage after base modification. Health 30 with a 29.5 hit leaves
            // 0.5, which is at most 1, so the hit is zeroed and health is set to 1. A 20 hit
            // leaves 10 and passes through.
            if (!isConsumed && Target.Health - modifiedDamage.Strength <= 1.0f)
            {
                modifiedDamage.Strength = 0.0f;

                Target.Health = 1.0f;
                isConsumed = true;

                Target.BuffProperties.Invincible = true;
                lastStandActiveTimer = 0.0f;

                // Shows the effect at the head bone when AttachToHeadbone is set, which the
                // constructor does, and otherwise at the unit's position, plus EffectOffset in
                // both cases.
                CurrentEffect = Soulcraft.Effects.EditorEffect.Activate("BuffLastStand", AttachToHeadbone ? Target.HeadBoneMatrix.Translation + EffectOffset : Target.Position + EffectOffset);
            }

            return modifiedDamage;
        }

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			data.AddEffect("BuffLastStand", 1);
		}
		#endregion
	}
}
