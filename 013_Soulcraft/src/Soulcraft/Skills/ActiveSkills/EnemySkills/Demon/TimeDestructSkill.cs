/*
 * Enemy skill in which the caster flickers while the skill runs and then explodes. Activation
 * makes the caster unstunnable. On each active Tick, the caster's emissive color pulses faster as
 * RemainingDuration shrinks. Once RemainingDuration drops below 0.25, every unit within AoERange
 * of the caster takes magical Damage, following the self-damage and friendly-fire checks. The
 * caster then takes physical damage of its MaxHealth plus one, and EffectName, if set, is played
 * at its position.
 */
using BralaVan;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Delta.Utilities.Helpers;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
	/// <summary>
	/// Caster explodes after short time.
	/// </summary>
	public class TimeDestructSkill : ActiveSkill
	{
		/// <summary>
		/// Creates the skill with no caster.
		/// </summary>
		public TimeDestructSkill() : this(null)
		{
		}

		public TimeDestructSkill(ICaster setCaster) :
			base(TrackingType.TimeDestruct, "TimeDestruct", setCaster, EquipmentType.Amulet, UnitRace.None)
		{
			AnimationName = "Attack";
			
			PlayActivateSoundOnFinishedDelay = true;
			HideChargeMaterial = true;
		}

		public override bool Activate(Vector position, bool direct)
		{
			if (base.Activate(position, direct))
			{
				BaseUnit casterObject = this.Caster as BaseUnit;
				if (casterObject != null)
				{   
					// The flag is set only after base activation succeeds, and nothing in this
					// class sets it back.
					casterObject.Stunable = false;
				}
				return true;
			}
			return false;
		}

		public override void Tick()
		{
			if (!IsActive)
			{
				return;
			}

			base.Tick();
			
			BaseUnit casterObject = this.Caster as BaseUnit;
			if (casterObject != null)
			{
				casterObject.DisableRunAnimation = false;
				// This branch runs on every active tick whose RemainingDuration is below 0.25, not
				// only the first one.
				if (RemainingDuration < 0.25f)
				{
					// explode

					Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
					{
						BaseUnit unit = entity as BaseUnit;
						if(unit!=null)
						{
							// The caster is hit by its own blast only when SelfDamage is set.
							if(unit!=Caster || SelfDamage)
							{
								// Player-team units are hit only if they receive friendly fire,
								// and all other teams are always hit.
								if((unit.RecieveFriendlyFire || unit.Team != UnitTeam.Player))
								{
									unit.TakeDamage(
										Caster,
										new Damage(
											Caster.Level,
											Damage,
											this,
											ArmorModifiers,
											DamageType.Magical),
												true);
								}
							}
						}
						return true;
					},
						casterObject.Position,
						AoERange);

					// The caster's damage has no attacker and is MaxHealth + 1, Physical, one
					// point more than its full health.
					casterObject.TakeDamage(
										null,
										new Damage(
											Caster.Level,
											casterObject.MaxHealth+1,
											this,
											ArmorModifiers,
											DamageType.Physical),
												true);

					if (EffectName != "")
					{
						Soulcraft.Effects.EditorEffect.Activate(EffectName, casterObject.Position);
					}
				}
				else
				{
					// shake
					float number = (Duration / RemainingDuration) * 0.0075f;
					float factor = MathHelper.Abs(MathHelper.Sin(Time.Milliseconds * number)) * 2.0f;
					casterObject.Model.EmissiveColor = new PreciseColor(factor, factor, factor);
				}
			}
		}



		public override string GetNamePrefix()
		{
			return "";
		}

		public override string GetNameSuffix()
		{
			return "";
		}
	}
}
