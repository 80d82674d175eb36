/*
 * Casts a guardian amulet skill that places a light bomb on the enemy nearest the caster. Activate
 * searches within AoERange around the targeted unit, or around the caster when there is none. It
 * ranks candidates by squared distance from the caster and attaches a LightBombBuff carrying
 * magical damage to the winner. GetPreloadData registers the bomb, explosion and stun effects and
 * the bomb sound.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.MagicSkills
{
	public class LightBombSkill : WeaponDamageSkill
	{
		#region - - - - - - Constructors - - - - - -

		public LightBombSkill()
		: this(null)
		{
		}

		public LightBombSkill(ICaster setCaster)
		: base(TrackingType.LightBomb, "LightBomb", setCaster, EquipmentType.Amulet, UnitRace.Guardian)
		{
			AnimationName = "";
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override bool Activate(Vector position, bool direct)
		{
			if (base.Activate(position, direct)) {
				// The targeted unit only sets the search centre. The closest enemy to the caster
				// wins, even when that is not the targeted unit.
				Vector attackPoint = Caster.TargetUnit != null ? Caster.TargetUnit.Position : Caster.Position;

				float distance = 0;
				BaseUnit target = null;

				Caster.ParentLevel.ForEachEntity2D((entity) => {
					BaseUnit enemy = entity as BaseUnit;

					if (enemy != null && enemy != Caster && enemy.IsDead == false && enemy.Team != Caster.Team &&
						(enemy.RecieveFriendlyFire || enemy.Team != 0))
					{
						float tempDistance = (Caster.Position - enemy.Position).LengthSquared;
 
						// The first candidate is always accepted. After that only strictly closer
						// enemies replace it, so a tie keeps the earlier one.
						if (target == null || (tempDistance < distance))
						{
							distance = tempDistance;
							target = enemy;
						}
					}
					return true;
				}, attackPoint, AoERange);

				if (target != null) {

					// The buff gets a fixed area of 6, independent of the skill's AoERange, and
					// magical damage, even though this class derives from WeaponDamageSkill.
					LightBombBuff spell = new LightBombBuff(Caster, 6, 1, "LightBomb", this);
					spell.Damage = new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical);
					spell.AoERange = 6;
					spell.Activate(target);
				}
				// Returns true whether or not an enemy was found.
				return true;
			}

			return false;
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			data.AddEffect("LightBomb", 3);
			data.AddEffect("LightBombExplode", 3);
			data.AddEffect("Stun", 3);
			data.AddSound("LightBomb");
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
