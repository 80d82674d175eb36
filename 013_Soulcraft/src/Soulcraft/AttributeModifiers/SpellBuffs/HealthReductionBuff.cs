/*
 * A damage-over-time buff. While a target is held, Tick deals magical damage equal to a quarter of
 * Modifier every 0.25 time units, tagged with damageLevel and the casting skill's armor modifiers.
 * Setup takes Modifier from the melee attack's base damage and the level from the caster's level,
 * names the effect Bleed and picks a random start angle. Tick also moves the current effect around
 * the target. The parameterless constructor leaves effectDistance and effectSpeed at 0 and Setup
 * does not change them, so on that path the effect sits still, one unit above the target.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Skills;
using BralaVan;
using Delta.Utilities.Helpers;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
	public class HealthReductionBuff : BaseBuff
	{
		#region Fields (5)

		float effectAngle; 
		private float effectDistance; 
		private float effectSpeed; 
		private ActiveSkill castingSkill;
		int damageLevel;

		#endregion Fields 

		#region Constructors (2)

		/// <summary>
		/// The base arguments give no caster, zero duration and zero percentage, and an empty
		/// effect name.
		/// </summary>
		public HealthReductionBuff()
            : base( "Health Reduction", null, 0.0f, 0.0f, "", true, SoulcraftLevel.EffectOffsetFromGround)
        {
            effectAngle = 0.0f;
            effectDistance = 0.0f;
            effectSpeed = 0.0f;
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="HealthReductionBuff"/> class.
        /// </summary>
        /// <param name="setCaster">The set caster.</param>
        /// <param name="setDuration">The set duration.</param>
        /// <param name="setPercentage">The set percentage.</param>
        /// <param name="setEffectName">Name of the set effect.</param>
        /// <param name="setDamageLevel">The set damage level.</param>
        /// <param name="setCastingSkill">The set casting skill.</param>
        public HealthReductionBuff(ICaster setCaster, float setDuration, float setPercentage, string setEffectName, int setDamageLevel, ActiveSkill setCastingSkill)
			: base("Health Reduction", setCaster, setDuration, setPercentage, setEffectName, true, Vector.Zero)
		{
			effectAngle = 0.0f;
			// The full constructor sets the effect to orbit 1 unit from the target, advancing by
			// 210 angle units per unit of Time.Delta.
			effectDistance = 1.0f;
			effectSpeed = 210.0f;

			damageLevel = setDamageLevel;
			castingSkill = setCastingSkill;
		}

		#endregion Constructors 

		#region Methods (2)

		public override void Setup(ActiveSkill skill, MeleeAttack meleeAttack, MeleeDamage meeleDamage)
		{
			base.Setup(skill, meleeAttack, meeleDamage);

			// meleeAttack is dereferenced here, so Setup needs a non-null melee attack as well as
			// a skill.
			Modifier = meleeAttack.BaseDamage;
			damageLevel = skill.Caster.Level;
			castingSkill = skill;

			EffectName = "Bleed";

            // Random start angle in 0 to 360.
            effectAngle = RandomHelper.RandomFloat(0.0f, 360.0f);
            AttachToHeadbone = true;
		}

		public override void Tick()
		{
			base.Tick();

			if (Target != null)
			{
				if (CurrentEffect != null)
				{
					effectAngle += effectSpeed * Time.Delta;

                    // The effect sits 1 unit above the target, plus the direction at effectAngle
                    // scaled by effectDistance. With a distance of 0 it stays directly above the
                    // target.
                    CurrentEffect.Effect.Position = (Target.Position + (Vector.UnitZ * 1)) + (AngleHelper.DirectionFromAngle(effectAngle) * effectDistance);
				}

				if (Time.CheckEvery(0.25f))
				{
					// A quarter of Modifier every quarter interval adds up to Modifier per time
					// unit; for example, a base damage of 40 deals 10 per tick. castingSkill must
					// already be set by Setup or the full constructor, because its ArmorModifiers
					// is read here.
					Target.TakeDamage( Caster, new Damage( damageLevel, Modifier * 0.25f, castingSkill, castingSkill.ArmorModifiers, DamageType.Magical ), true);
				}
			}
		}

        #endregion Methods
    }
}
