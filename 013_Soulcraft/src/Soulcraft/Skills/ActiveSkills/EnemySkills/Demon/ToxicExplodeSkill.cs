/*
 * On successful activation, places a ToxicPoolEntity at the target position that lasts Duration
 * and carries an eighth of Damage as magical damage. The caster then takes physical damage of its
 * MaxHealth plus one. Base activation is given the caster's own position, not the target.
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
	/// Drops a toxic pool which damages after every x seconds.
	/// </summary>
	public class ToxicExplodeSkill : ActiveSkill
	{
		public ToxicExplodeSkill() : this(null)
		{
		}

		public ToxicExplodeSkill(BaseUnit setCaster) :
			base(TrackingType.ToxicExplode, "ToxicExplode", setCaster, EquipmentType.Amulet, UnitRace.None)
		{
			HideChargeMaterial = true;
		}

		public override bool Activate(Vector targetPosition, bool direct)
		{
			if (base.Activate(this.Caster.Position, direct))
			{
				// For example, a Damage of 80 gives the pool a Damage of 80 * 0.125 = 10.
				ToxicPoolEntity toxicPool = new ToxicPoolEntity(
					this.Caster,
					targetPosition,
					Duration,
					new Damage(Caster.Level, Damage*0.125f, this, ArmorModifiers, DamageType.Magical),
					AoERange, EffectName, "");

				toxicPool.SoundEffectName = SoundActiveName;
				Caster.ParentLevel.Add(toxicPool);
				// When Caster.Unit is null the pool is still placed, but the caster takes no
				// damage.
				BaseUnit casterUnit = this.Caster.Unit;
				if (casterUnit != null)
				{
					casterUnit.TakeDamage(
										null,
										new Damage(
											Caster.Level,
											casterUnit.MaxHealth+1,
											this,
											ArmorModifiers,
											DamageType.Physical),
												true);
				}
				return true;
			}
			return false;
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
