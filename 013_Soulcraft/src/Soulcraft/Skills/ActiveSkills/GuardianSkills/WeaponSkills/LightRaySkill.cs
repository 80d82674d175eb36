/*
 * Runs a guardian weapon skill that strikes the enemy nearest the caster with a ray of light.
 * Activate picks that enemy and shows the effect on it when an effect name is set. Tick delivers
 * the hit the first time executeCast is true while the skill is active: physical damage, a slow,
 * and the hit sound.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.WeaponSkills
{
	public class LightRaySkill : WeaponDamageSkill
	{
		/// <summary>
		/// Chosen in Activate and read in Tick, so the hit lands on the unit chosen at cast time,
		/// wherever it has moved since.
		/// </summary>
		private BaseUnit target;

		#region - - - - - - Constructors - - - - - -

		public LightRaySkill()
		: this(null)
		{
		}

		public LightRaySkill(ICaster setCaster)
		: base(TrackingType.LightRay, "LightRay", setCaster, EquipmentType.Weapon, UnitRace.Guardian)
		{
			AnimationName = "";
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override bool Activate(Vector position, bool direct)
		{
			if (base.Activate(position, direct)) {
				Vector attackPoint = Caster.TargetUnit != null ? Caster.TargetUnit.Position : Caster.Position;

				float distance = 0;
				// Cleared before the search, so a cast that finds no enemy does not hit the
				// previous target.
				target = null;

				Caster.ParentLevel.ForEachEntity2D((entity) => {
					BaseUnit enemy = entity as BaseUnit;

					if (enemy != null && enemy != Caster && enemy.IsDead == false && enemy.Team != Caster.Team &&
						(enemy.RecieveFriendlyFire || enemy.Team != 0))
					{
						float tempDistance = (Caster.Position - enemy.Position).LengthSquared;
 
						// The first candidate is always accepted, and only strictly closer enemies
						// replace it.
						if (target == null || (tempDistance < distance))
						{
							distance = tempDistance;
							target = enemy;
						}
					}

					return true;
				}, attackPoint, AoERange);

				// An empty EffectName skips the visual only. Damage in Tick still applies.
				if (target != null && EffectName != "")
				{
					EditorEffect.Activate(EffectName, target.Position + SoulcraftLevel.EffectOffsetFromGround);
				}

				return true;
			}
			return false;
		}

		public override void Tick()
		{
			base.Tick();

			if (IsActive && executeCast) {
				// Clearing the flag makes this a single hit per cast, not one on every tick.
				executeCast = false;

				if (target != null) {

					// Apply damage
					target.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers,
											DamageType.Physical), true);

					// Built with 3 and 50, where the beam skills reapply 0.25 and 50 on every
					// pulse.
					MoveSpeedReductionBuff modifier = new MoveSpeedReductionBuff(Caster, 3, 50, "");
					modifier.Activate(target);

					// Sound			
					if (SoundHitName != "")
					{
						Sound.Play(SoundHitName);
					}
				}
			}
		}

		public override string GetNamePrefix() {
			return "";
		}

		public override string GetNameSuffix() {
			return "";
		}

		#endregion
	}
}
