/*
 * Casts a guardian boots skill that creates a PoisonIvyEntity under the targeted unit, or under
 * the caster when no unit is targeted. The entity is given magical damage built from Damage,
 * together with AoERange and the effect and sound names. It is built with the constants 4 and 60.
 * The spawned entity does all further work, and GetPreloadData registers the ToxicDust effect.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.MovementSkills
{
	public class PoisonIvySkill : MagicDamageSkill
	{
		#region - - - - - - Constructors - - - - - -

		public PoisonIvySkill()
		: this(null)
		{
		}

		public PoisonIvySkill(ICaster setCaster)
		: base(TrackingType.PoisonIvy, "PoisonIvy", setCaster, EquipmentType.Boots, UnitRace.Guardian)
		{
			AnimationName = "";
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override bool Activate(Vector position, bool direct)
		{
			if (base.Activate(position, direct)) {
				// The position passed to Activate is ignored. Placement comes only from the
				// caster's target or the caster itself.
				Vector attackPoint = Caster.TargetUnit != null ? Caster.TargetUnit.Position : Caster.Position;

				// Damage is built once at cast time, so it reflects the caster's level and Damage
				// at that moment.
				Damage damage = new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical);
				PoisonIvyEntity poisonIvyEntity = new PoisonIvyEntity(Caster, attackPoint, 4, damage, AoERange,
					EffectName, 60) {
					SoundEffectName = SoundActiveName
				};
				Caster.ParentLevel.Add(poisonIvyEntity);

				return true;
			}
			return false;
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);

			// Registers ToxicDust with a count of 2. That name is not used anywhere else in this
			// class.
			data.AddEffect("ToxicDust", 2);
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
