/*
 * Shrinks and hides the caster for Duration. Activate grants damage reduction and extra tenacity,
 * makes the caster non-solid, hides the weapon, and marks and knocks up each eligible enemy within
 * AoERange. Tick animates the shrink and regrow around a HideModelBuff and plays the hit sound
 * every 0.25 s if enemies are near. Deactivate undoes the tenacity, solidity, weapon, hide and
 * scale changes. The MarkBuff placed here is what VeteranMagicSkill's beam looks for.
 */
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using BralaVan;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Entities;
using System;

namespace Soulcraft.Skills.Shapes.Gold
{
	public class VeteranMovementSkill : ActiveSkill	
	{
		private EditorEffect effect;
		private float defaultScale;
		private float activeTime;
		private HideModelBuff hideModelBuff;

		public VeteranMovementSkill() : this(null) { }

		public VeteranMovementSkill(BaseUnit setCaster) : base(TrackingType.Movement, "VeteranMovementSkill", setCaster, EquipmentType.Boots, UnitRace.Angel)
		{
			hideModelBuff = new HideModelBuff((ICaster)setCaster, Duration);
		}

		public override void Tick()
		{
			base.Tick();

			if (IsActive)
			{
				// Activate resets activeTime, so the phases below are measured from the start of
				// each use.
				this.activeTime += Time.Delta;

				// Down
				if (activeTime < 0.25f)
				{
					// Shrinks by six times Time.Delta of the current scale per frame; at a 0.02 s
					// frame that is 12% per frame, during the first 0.25 s only.
					Caster.Scale -= Caster.Scale * (6.0f * Time.Delta);
				}
				else if (Duration - activeTime < 0.25f)
				{
					hideModelBuff.Deactivate();
					Caster.Scale += Caster.Scale * (6.0f * Time.Delta);
				}
				else if (!hideModelBuff.IsActive)
				{
					hideModelBuff.Activate(Caster.Unit);
				}
				
				if (effect != null)
				{
					effect.Effect.Position = Caster.Position + new Vector(0.0f, 0.0f, 1.5f);
				}

				float secondTick = 0.25f;

				if (Time.CheckEvery(secondTick))
				{
					// Set only when at least one eligible enemy is within AoERange, so the hit
					// sound plays at most once per pulse.
					bool playHitSound = false;

					Damage damage =	new Damage(Caster.Level, Damage * secondTick, this, ArmorModifiers, DamageType.Magical);

					Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
					{
						BaseUnit unit = entity as BaseUnit;

						if (unit != null && unit != Caster && unit.Team != Caster.Team)
						{
							if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
							{
								playHitSound = true;
							}
						}

						return true; 
					}, Caster.Position, AoERange);

					if (playHitSound)
					{
						Sound.Play(SoundHitName);
					}
				}
			}
		}

		public override void ActivateEffect()
		{
			base.ActivateEffect();

			effect = EditorEffect.Activate(EffectName, Caster.Position + new Vector(0.0f, 0.0f, 1.5f));
		}

		public override bool Activate(Vector position, bool direct)
		{		
			// base.Activate gets the caster's own position, so the requested position is ignored.
			if (base.Activate(Caster.Position, direct))
			{
				DamageReductionBuff buff = new DamageReductionBuff(Caster, Duration, 0.9f, String.Empty);
					buff.Activate(Caster.Unit);

				Caster.Unit.Tenacity += 0.5f;

				Caster.Unit.IsSolid = false;
				(Caster as BaseUnit).ShowWeapon = false;

				// Only the X component is stored; Deactivate rebuilds a uniform scale from it.
				this.defaultScale = Caster.Scale.X;
				this.activeTime   = 0.0f;

				ApplyMarkBuffToEnemies(Caster.Position, AoERange);
				
				return true;
			}

			return false;
		}

		private void ApplyMarkBuffToEnemies(Vector position, float radius)
		{
			// Apply the mark onto every enemy in the caster radius
			Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
			{
				BaseUnit unit = entity as BaseUnit;

				if (unit != null && unit != Caster && unit.Team != Caster.Team)
				{
					if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
					{
						MarkBuff mark = new MarkBuff();
						mark.Setup();
						mark.Activate(unit);

						SkillHelper.ApplySmallKnockback(Caster, unit, true, true, position, false);
						SkillHelper.ApplySmallKnockup(Caster, unit);

						// Spawned at the centre position once per marked enemy, not at the enemy
						// itself.
						EditorEffect.Activate("Sunfire", position);
					}
				}

				return true;
			}, position, radius);
		}

		public override bool Deactivate()
		{
			if (base.Deactivate())
			{
				if (effect != null)
				{
					effect.Deactivate();
				}

				// Reverses the +0.5 Tenacity added in Activate.
				Caster.Unit.Tenacity -= 0.5f;

				Caster.Unit.IsSolid = true;
				this.hideModelBuff.Deactivate();

				Caster.Scale = new Vector(defaultScale, defaultScale, defaultScale);

				(Caster as BaseUnit).ShowWeapon = true;

				return true;
			}
			return false;
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);

			data.AddEffect(EffectName, 2);
			data.AddEffect("BuffCrystalExplode", 2);
			data.AddBuff(typeof(MarkBuff));
			data.AddBuff(typeof(InteruptionBuff));
			data.AddBuff(typeof(KnockbackBuff));
			data.AddBuff(typeof(KnockupBuff));
		}
	}
}
