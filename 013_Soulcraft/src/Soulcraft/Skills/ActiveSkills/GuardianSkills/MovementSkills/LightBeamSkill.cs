/*
 * Runs a holdable guardian boots beam fired from the caster toward the enemy nearest the caster.
 * Activate chooses that enemy and starts the effect and a looping sound. Tick then keeps the
 * effect at the caster, rotated toward the target. Every quarter second, it re-aims a thin 0.5 by
 * 20 damage rectangle from the caster toward the target. Every enemy the rectangle touches takes
 * damage and is slowed, not just the chosen target. GetUpkeep drains energy while the beam is
 * held, and Deactivate cleans up only when base deactivation succeeds.
 */
using System;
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

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.MovementSkills
{
	public class LightBeamSkill : MagicDamageSkill
	{
		/// <summary>
		/// Fixed at activation. Only the beam's direction and origin follow movement afterwards.
		/// </summary>
		private BaseUnit target;
		private EditorEffect lightEffect;
		private Delta.Multimedia.Sound activeSound;

		/// <summary>
		/// Created on the first pulse, then reused: each later pulse only moves its origin and
		/// direction.
		/// </summary>
		private DamageRectangle damageRectangle;

		public override bool IsHoldable {
			get { return true; }
		}

		#region - - - - - - Constructors - - - - - -

		public LightBeamSkill()
		: this(null)
		{

		}

		public LightBeamSkill(ICaster setCaster)
		: base(TrackingType.LightBeam, "LightBeam", setCaster, EquipmentType.Boots, UnitRace.Guardian)
		{
			AnimationName = "";
			lightEffect = null;
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override bool Activate(Vector position, bool direct)
		{
			if (base.Activate(position, direct)) {
				Vector attackPoint = Caster.TargetUnit != null ? Caster.TargetUnit.Position : Caster.Position;

				float distance = 0;
				target = null;

				Caster.ParentLevel.ForEachEntity2D((entity) => {
					BaseUnit enemy = entity as BaseUnit;

					if (enemy != null && enemy != Caster && enemy.IsDead == false && enemy.Team != Caster.Team &&
						(enemy.RecieveFriendlyFire || enemy.Team != 0))
					{
						float tempDistance = (Caster.Position - enemy.Position).LengthSquared;
 
						// A strict comparison means a tie keeps the enemy met first. The first
						// candidate is taken no matter what distance holds.
						if (target == null || (tempDistance < distance))
						{
							distance = tempDistance;
							target = enemy;
						}
					}
					return true;
				}, attackPoint, AoERange);

				if (target != null) {
					lightEffect = EditorEffect.Activate(EffectName, target.Position + SoulcraftLevel.EffectOffsetFromGround);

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

		public override void Tick()
		{
			base.Tick();

			if (IsActive && target != null)
			{
				// Normalized so the rectangle and the effect's rotation use a pure direction,
				// whatever the distance to the target.
				Vector direction = (target.Position - Caster.Position);
				direction.Normalize();

				if (lightEffect != null)
				{
					Vector particleRotation = new Vector(0, 0, AngleHelper.AngleFromDirection(direction));

					// The angle is negated, as CrowSwarmSkill does for its effect.
					lightEffect.Effect.Rotation = -particleRotation;
					lightEffect.Effect.Position = Caster.Position + SoulcraftLevel.EffectOffsetFromGround;
				}

				if (Caster != null && Caster.ParentLevel != null && Time.CheckEvery(0.25f)) {

					if (damageRectangle == null)
					{
						// An offset of (-0.25, 0) centres the 0.5-wide strip across its width,
						// starting it at the caster and running it 20 units along direction.
						var rectangleSize = new Size(0.5f, 20);
						damageRectangle = new DamageRectangle() {
							Origin = Caster.Position,
							RectangleOffset = new Point(-rectangleSize.WidthHalf, 0),
							RectangleSize = rectangleSize
						};
					}
					damageRectangle.Origin = Caster.Position;
					damageRectangle.Direction = direction;

					// Each pulse does a quarter of Damage. Four pulses per second therefore give
					// about Damage per second to each enemy in the strip.
					var damage = new Damage(Caster.Level, Damage * 0.25f, this, ArmorModifiers, DamageType.Magical);

					Caster.ParentLevel.ForEachEntity((entity) => {
						BaseUnit enemy = entity as BaseUnit;

						if (enemy != null && enemy != Caster && enemy.IsDead == false && enemy.Team != Caster.Team &&
							(enemy.RecieveFriendlyFire || enemy.Team != 0))
						{
							float tempDistance = enemy.HitRadius * enemy.StatMultiplier;

							if (damageRectangle.Intersects(enemy.Position, tempDistance))
							{
								// Apply damage
								enemy.TakeDamage(Caster, damage, true);

								// The slow is reapplied on every pulse with a value of 0.25, the
								// same as the pulse interval.
								MoveSpeedReductionBuff modifier = new MoveSpeedReductionBuff(Caster, 0.25f, 50, "");
								modifier.Activate(enemy);
							}
						}
						return true;
					});

					// Sound
					if (SoundHitName != "")
					{
						Sound.Play(SoundHitName);
					}
				}
			}
		}

		public override float GetUpkeep()
		{
			// Drains three times the rate of LaserBeamSkill. For example, an EnergyCost of 40
			// gives 15.
			return EnergyCost * 0.375f;
		}

		public override bool Deactivate()
		{
			if (base.Deactivate()) {

				if (lightEffect != null) {
					// Uses Deactivate on the effect rather than stopping its emitters the way the
					// other skills do.
					lightEffect.Deactivate();
				}

				// Sound
				if (activeSound != null)
				{
					Sound.Stop(activeSound);
					activeSound = null;
				}

				return true;
			}
			return false;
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
