/*
 * Casts a guardian amulet skill that spawns a HealthRegenerationEntity into the level and hands it
 * the skill's effect and sound names. The entity is placed at the position passed to Activate, not
 * at the caster or a target. It is built with the constants 10 and 4, BaseDamage and AoERange.
 * After that the skill keeps no state and has no Tick behaviour of its own.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.MagicSkills
{
	public class HealthyFruitTreeSkill : MagicDamageSkill
	{
		private BaseUnit target;

		#region - - - - - - Constructors - - - - - -

		public HealthyFruitTreeSkill()
		: this(null)
		{
		}

		public HealthyFruitTreeSkill(ICaster setCaster)
		: base(TrackingType.HealthyFruitTree, "HealthyFuitTree", setCaster, EquipmentType.Amulet, UnitRace.Guardian)
		{
			AnimationName = "";
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override bool Activate(Vector position, bool direct)
		{
			if (base.Activate(position, direct)) {
				// Uses BaseDamage rather than the Damage value that the other skills here pass on.
				HealthRegenerationEntity healthEntity = new HealthRegenerationEntity(Caster, position, 10, BaseDamage, 4, AoERange,
				                                                                     EffectName) {
					SoundEffectName = SoundActiveName,
					SoundHitEffectName = SoundHitName
				};
				// Everything after this point is done by the entity itself, which the level now
				// holds.
				Caster.ParentLevel.Add(healthEntity);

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

		#endregion
	}
}
