/*
 * Casts a guardian boots skill that creates a LavaPoolEntitiy under the targeted unit, or under
 * the caster when there is no target. The entity is given physical damage built from this skill's
 * Damage, along with AoERange, the effect name, and the BurningDebuff name. It is built with the
 * constant 5. Once added to the level, the pool does its own work, and Tick adds nothing beyond
 * the base class.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.MovementSkills
{
	public class LavaPoolSkill : WeaponDamageSkill
	{
		private BaseUnit target;

		#region - - - - - - Constructors - - - - - -

		public LavaPoolSkill()
		: this(null)
		{
		}

		public LavaPoolSkill(ICaster setCaster)
		: base(TrackingType.LavaPool, "LavaPool", setCaster, EquipmentType.Boots, UnitRace.Guardian)
		{
			AnimationName = "";
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override bool Activate(Vector position, bool direct)
		{
			if (base.Activate(position, direct)) {
				// The pool is placed at the targeted unit's position at cast time. The position
				// argument passed to Activate is not used.
				Vector attackPoint = Caster.TargetUnit != null ? Caster.TargetUnit.Position : Caster.Position;

				// The Damage object is built once here, so later changes to caster level or damage
				// do not reach a pool that already exists.
				LavaPoolEntitiy healthEntity = new LavaPoolEntitiy(Caster, attackPoint, 5, new Damage(Caster.Level, Damage, this, ArmorModifiers,
					DamageType.Physical), AoERange, EffectName, "BurningDebuff") {
					SoundEffectName = SoundActivateName
				};
				Caster.ParentLevel.Add(healthEntity);

				return true;
			}
			return false;
		}

		public override void Tick()
		{
			base.Tick();
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);

			// Matches the BurningDebuff name passed to the pool entity.
			data.AddEffect("BurningDebuff", 3);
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
