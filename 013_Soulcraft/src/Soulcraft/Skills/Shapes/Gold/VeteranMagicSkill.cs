/*
 * Channels a beam at one auto-selected enemy. Activate finds and stores the target. While the
 * skill is held, Tick turns the caster and its light effect toward the target, and every quarter
 * second it damages and slows each enemy inside a thin rectangle along that line. Enemies carrying
 * a MarkBuff, which VeteranMovementSkill applies, are also stunned, take a different damage
 * strength and lose the mark. Tick does nothing until Activate has set the target. Deactivate
 * stops the effect and sound and clears the target.
 */
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Controller;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using BralaVan;
using Delta.Rendering.Effects;
using Delta.Utilities.Datatypes;
using System;

namespace Soulcraft.Skills.Shapes.Gold
{
	public class VeteranMagicSkill : ActiveSkill
	{
		private BaseUnit   target;
		private EditorEffect lightEffect;
		private Delta.Multimedia.Sound activeSound;
		private DamageRectangle damageRectangle;

		public override bool IsHoldable
		{
			get { return true; }
		}

		public VeteranMagicSkill() : this(null) { }

		public VeteranMagicSkill(ICaster setCaster) : base(TrackingType.Magic, "VeteranMagicSkill", setCaster, EquipmentType.Amulet, UnitRace.Angel)
		{			
			AnimationName = String.Empty;
			lightEffect   = null;
		}

		public override bool Activate(Vector position, bool direct)
		{
			BaseUnit u = Caster as BaseUnit;

			if (u is BasePlayer)
				(u as BasePlayer).AutoEnemySelection(AoERange, 180.0f);
			else
				u.AutoEnemySelection(AoERange, 180.0f);
 
			target = u.AutoAimTarget;

			// base.Activate is reached only when an enemy was found, so activation fails early
			// with no target.
			if (target != null && base.Activate(position, direct))
			{
				lightEffect = EditorEffect.Activate(EffectName, target.Position + SoulcraftLevel.EffectOffsetFromGround);
				// Gives back half of EnergyCost after a successful activation; with EnergyCost 40
				// the caster regains 20.
				Caster.IncreaseEnergy(EnergyCost * 0.5f);

				if (SoundActiveName != String.Empty)
				{
					activeSound = Sound.Play(SoundActiveName, 1.0f, true);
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
				Vector direction = target.Position - Caster.Position;
				direction.Normalize();

				// Re-applied every tick so the caster keeps facing the target while the beam is
				// held.
				Caster.Unit.OverrideAttackData(new ControllerData(AngleHelper.AngleFromDirection(direction), 1.0f), 0.15f);

				if (lightEffect != null)
				{
					Vector rotation = new Vector(0, 0, AngleHelper.AngleFromDirection(direction));
					lightEffect.Effect.Rotation = -rotation;
					lightEffect.Effect.Position = Caster.Position + SoulcraftLevel.EffectOffsetFromGround;
				}

				// Apply damage
				if (Caster != null && Caster.ParentLevel != null && Time.CheckEvery(0.25f))
				{
					// Drains energy per pulse: with EnergyCost 40, each 0.25 s pulse costs 0.2,
					// which is 0.8 per second.
					Caster.ReduceEnergy(EnergyCost * 0.005f);

					// Built on the first pulse and reused afterwards; only Origin and Direction
					// change per pulse.
					if (damageRectangle == null)
					{
						// The rectangle is 1 unit wide and 20 long; the negative half-width offset
						// centres its width on the line from the caster along direction.
						Size damageRecSize = new Size(1.0f, 20.0f);

						this.damageRectangle = new DamageRectangle()
						{
							Origin = Caster.Position,
							RectangleOffset = new Point(-damageRecSize.WidthHalf, 0.0f),
							RectangleSize = damageRecSize
						};
					}

					damageRectangle.Origin = Caster.Position;
					damageRectangle.Direction = direction;

					// A quarter of Damage per pulse at four pulses a second adds up to Damage per
					// second; Damage 100 deals 25 per pulse.
					float value = this.Damage * 0.25f;
					Damage damage = new Damage(Caster.Level, value, this, ArmorModifiers, DamageType.Magical);

					// Shared by all units in this pulse, so LightBomb plays at most once per pulse
					// however many marked units are hit.
					bool lightBombPlayed = false;

					Caster.ParentLevel.ForEachEntity(delegate(BaseEntity entity)
					{		
						BaseUnit unit = entity as BaseUnit;
						
						if (unit != null && unit != Caster && unit.IsDead == false && unit.Team != Caster.Team)
						{
							if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
							{
								// A unit with HitRadius 1 and StatMultiplier 2 is tested as a
								// circle of radius 2.
								float radius = unit.HitRadius * unit.StatMultiplier;

								if (damageRectangle.Intersects(unit.Position, radius))
								{
									Damage realDamage = damage;

									bool hasBuff = System.Linq.Enumerable.Any(unit.ActiveBuffs, (modifier => modifier is MarkBuff));

									if (hasBuff)
									{
										StunningBuff buff = new StunningBuff(null, 2, "Stun");
										buff.Activate(unit);

										// Marked units take half of Damage instead of the quarter
										// used for unmarked ones.
										realDamage.Strength = Damage * 0.5f;

										if (lightBombPlayed == false)
										{
											Sound.Play("LightBomb");
											lightBombPlayed = true;
										}

										// We going to remove the mark buff
										foreach (var m in unit.ActiveBuffs)
										{
											if (m is MarkBuff)
												m.Deactivate();
										}
									}

									unit.TakeDamage(Caster, realDamage, true);
									
									// Each unit the beam touches gets a new slow lasting Duration
									// every pulse, marked or not.
									MoveSpeedReductionBuff msrlb = new MoveSpeedReductionBuff(Caster, Duration, 50.0f, String.Empty);
									msrlb.Activate(unit);
								}
							}
						}

						return true; 
					});
				}
			}
		}

		public override float GetUpkeep()
		{
			// Depends only on EnergyCost; with EnergyCost 40 this returns 15.
			return EnergyCost * 0.375f;
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);

			data.AddEffect(EffectName, 2);
			data.AddBuff(typeof(MarkBuff));
			data.AddBuff(typeof(StunningBuff));
			data.AddSound("LightBomb");
		}

		public override bool Deactivate()
		{
			if (base.Deactivate())
			{
				if (lightEffect != null)
				{
					this.lightEffect.Deactivate();
				}

				if (this.activeSound != null)
				{
					Sound.Stop(activeSound);
					activeSound = null;
				}

				// Clearing target afterwards stops Tick's damage loop until the next Activate.
				if (target != null && target.Model != null && target.Model.BlendColor != PreciseColor.Black)
				{
					target.Model.BlendColor = PreciseColor.Black;
				}

				target = null;
				return true;
			}
			return false;
		}
	}
}
