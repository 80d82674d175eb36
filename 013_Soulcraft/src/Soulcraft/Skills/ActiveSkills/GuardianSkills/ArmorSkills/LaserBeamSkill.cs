/*
 * Runs a holdable guardian armor beam that locks onto a single enemy. Activate picks the enemy
 * nearest the caster and starts the beam effect and a looping sound on it. Tick then keeps the
 * effect on that unit and, every quarter second, deals damage that scales up with hold time and
 * reapplies a slow. GetUpkeep sets the energy drain while the beam is held. Deactivate tears down
 * the effect and sound, then plays a shutdown effect at the target.
 */
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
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

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.ArmorSkills
{
	public class LaserBeamSkill : MagicDamageSkill
	{
		/// <summary>
		/// Chosen once in Activate and kept for the whole hold. Tick never picks a new enemy.
		/// </summary>
		private BaseUnit target;
		private EditorEffect laserEffect;
		private Delta.Multimedia.Sound activeSound;

		public override bool IsHoldable {
			get { return true; }
		}

		#region - - - - - - Constructors - - - - - -

		public LaserBeamSkill()
		: this(null)
		{
		}

		public LaserBeamSkill(ICaster setCaster)
		: base(TrackingType.LaserBeam, "LaserBeam", setCaster, EquipmentType.Armor, UnitRace.Guardian)
		{
			AnimationName = "";
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override void Tick()
		{
			base.Tick();

			if (IsActive && target != null) {

				if (laserEffect != null) {
					laserEffect.Effect.Position = target.Position + SoulcraftLevel.EffectOffsetFromGround;
				}

				// Each pulse deals modifier × Damage × 0.25. At the starting modifier of 0.8, four
				// pulses a second come to 0.8 × Damage per second. At the cap of 1.4 they come to
				// 1.4 × Damage.
				if (Time.CheckEvery(0.25f)) {

					// Scale grows with elapsedActiveTime from 0.8 and is capped at 1.4; elapsedActiveTime at or below 1 gives
					// 0.8.
					float modifier = 0.8f + (MathHelper.Max(1, elapsedActiveTime) - 1) * MediumShake;
					modifier = MathHelper.Min(1.4f, modifier);

					// Apply damage
					target.TakeDamage(Caster, new Damage(Caster.Level, modifier * Damage * 0.25f, this,
										ArmorModifiers, DamageType.Magical), true);

					// The slow is created again on every pulse, with the same 0.25 value as the
					// pulse interval.
					MoveSpeedReductionBuff slowBuff = new MoveSpeedReductionBuff(Caster, 0.25f, 50, "");
					slowBuff.Activate(target);
				}
			}
		}

		public override float GetUpkeep()
		{
			// The drain is one eighth of the activation energy cost. For example, an EnergyCost of
			// 40 gives an upkeep of 5.
			return EnergyCost * 0.125f;
		}

		public override bool Activate(Vector position, bool direct)
		{
			if (base.Activate(position, direct)) {
				// The search is centred on the targeted unit when there is one, but candidates are
				// ranked by squared distance from the caster.
				Vector attackPoint = Caster.TargetUnit != null ? Caster.TargetUnit.Position : Caster.Position;

				float distance = 0;
				target = null;

				Caster.ParentLevel.ForEachEntity2D((entity) => {
					BaseUnit enemy = entity as BaseUnit;

					if (enemy != null && enemy != Caster && enemy.IsDead == false && enemy.Team != Caster.Team &&
						(enemy.RecieveFriendlyFire || enemy.Team != 0))
					{
						float tempDistance = (Caster.Position - enemy.Position).LengthSquared;
 
						// The target null test accepts the first candidate despite distance
						// starting at 0. Because the comparison is strict, ties keep the enemy
						// found earlier.
						if (target == null || (tempDistance < distance))
						{
							distance = tempDistance;
							target = enemy;
						}
					}
					return true;
				}, attackPoint, AoERange);

				// With no enemy in range there is no effect, sound or damage, yet Activate still
				// returns true.
				if (target != null) {
					laserEffect = EditorEffect.Activate(EffectName, target.Position + SoulcraftLevel.EffectOffsetFromGround);

					// Sound
					if (SoundActiveName != "")
					{
						activeSound = Sound.Play(SoundActiveName, 1, true);
					}
				}

				return true;
			}
			return false;
		}

		public override bool Deactivate()
		{
			// Cleanup here runs before base.Deactivate and whatever it returns, unlike the skills
			// that clean up only on success.
			if (laserEffect != null) {
				laserEffect.Effect.StopEmitters();
			}

			// Sound
			if (activeSound != null)
			{
				Sound.Stop(activeSound);
				activeSound = null;
			}

			if (target != null) {
				// The shutdown effect plays at the target's current position. target is not
				// cleared afterwards.
				EditorEffect.Activate("LaserPulseVerticalShutdown", target.Position + SoulcraftLevel.EffectOffsetFromGround);
			}
			
			return base.Deactivate();
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			data.AddEffect("LaserPulseVerticalShutdown", 2);
		}

		public override string GetNamePrefix()
		{
			return "";
		}

		public override string GetNameSuffix()
		{
			return "";
		}

		#endregion
	}
}
