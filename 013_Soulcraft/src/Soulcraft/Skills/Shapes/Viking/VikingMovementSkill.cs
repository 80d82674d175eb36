/*
 * Performs a leap. Activate makes the caster non-solid, dashes it forward, applies jump and brief
 * invincibility buffs, and knocks back nearby enemies. Tick then waits 0.5 s and resolves the
 * landing: damage, interruption, stun and knockup around a point ahead of the caster, after which
 * the caster is solid again. The landing is checked only while the skill is still active.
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

namespace Soulcraft.Skills.Shapes.Viking
{
	public class VikingMovementSkill : ActiveSkill
	{
		/// <summary>
		/// Seconds since the jump started, below zero while no landing is pending.
		/// </summary>
		private float jumpTime;

		public VikingMovementSkill() : this(null) { }

		public VikingMovementSkill(BaseUnit setCaster) : base(TrackingType.Movement, "VikingMovementSkill", setCaster, EquipmentType.Boots, UnitRace.Angel)
		{
			AnimationName = "AttackF1";
			// jumpTime below zero means no landing is pending.
			this.jumpTime       = -1.0f;
		}

		public override bool Activate(Vector position, bool direct)
		{	
			if (base.Activate(position, direct))
			{
				// Starts the landing timer; Tick adds time only while jumpTime is zero or above.
				this.jumpTime = 0.0f;
				Caster.Unit.IsSolid = false;

				SkillHelper.ApplySmallDashForward(Caster);

				new JumpBuff(Caster, LightShake, 10.0f).Activate(Caster.Unit);

				new InvincibleBuff(Caster, 0.5f).Activate(Caster.Unit);
				
				SoulcraftLevel level = Caster.ParentLevel;
				level.ForEachEntity2D(delegate(BaseEntity entity)				
				{
					BaseUnit unit = entity as BaseUnit;
					if (unit != null && unit != Caster && unit.Team != Caster.Team)
					{
						if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
						{
							SkillHelper.ApplySmallKnockback(Caster, unit, true, true, Caster.Position, false);
						}
					}

					return true;
				}, Caster.Position, AoERange);			

				return true;
			}

			return false;
		}

		public override void Tick()
		{
			base.Tick();

			if (IsActive)
			{
				// Time accrues only while a landing is pending.
				if (this.jumpTime >= 0.0f)
					this.jumpTime += Time.Delta;

				if (jumpTime > 0.5f)
				{
					// Reset first so each jump lands only once.
					jumpTime = -1.0f;
					// The landing point is 1.5 up and 2 units ahead along the caster's facing; a
					// caster at (0,0,0) facing (1,0,0) lands at (2,0,1.5).
					Vector landingPosition = Caster.Position + new Vector(0.0f, 0.0f, 1.5f) + Caster.Direction * 2.0f;

					Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)				
					{
						BaseUnit unit = entity as BaseUnit;
						if (unit != null && unit != Caster && unit.Team != Caster.Team)
						{
							if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
							{
								unit.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Physical), true);

								// The search is centred on the landing point, but the knockback is
								// computed from the caster's position.
								SkillHelper.ApplyBigKnockback(Caster, unit, true, false, Caster.Position, false);

								new InteruptionBuff(Caster, 1.0f, String.Empty, true).Activate(unit);
								new StunningBuff(Caster, 2.0f, "Stun").Activate(unit);
								SkillHelper.ApplySmallKnockup(Caster, unit);
							}
						}
						return true;
					}, landingPosition, AoERange);
				
					EditorEffect.Activate(EffectName, landingPosition);
					Sound.Play(SoundHitName);
					SoulcraftLevel.AddShake(1.0f, 1.0f, 2.0f);

					// Solidity removed in Activate is restored only here, at landing.
					Caster.Unit.IsSolid = true;
				}
			}
		}
	}
}
