/*
 * Casts a guardian amulet skill that drops a volcano on the nearest enemy. Activate picks that
 * enemy and immediately stuns it, sets it burning and starts the effect at its position. Damage
 * comes later, in Tick: the first time executeCast is true while the skill is active, the target
 * takes magical damage and a small knockup. Tick also keeps the effect on the target's current
 * position for as long as the skill stays active.
 */
using System;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.MagicSkills
{
	public class VolcanoGraveSkill : MagicDamageSkill
	{
		/// <summary>
		/// Set by Activate and used in Tick, so the damage lands on the unit chosen at cast time.
		/// </summary>
		private BaseUnit target;
		private EditorEffect volcanoEffect;

		#region - - - - - - Constructors - - - - - -

		public VolcanoGraveSkill()
		: this(null)
		{
		}

		public VolcanoGraveSkill(ICaster setCaster)
		: base(TrackingType.VolcanoGrave, "VolcanoGrave", setCaster, EquipmentType.Amulet, UnitRace.Guardian)
		{
			AnimationName = "";
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override void Tick()
		{
			base.Tick();

			if (IsActive) {
				// Resetting the flag makes the hit fire only once per cast. Without it, the damage
				// and knockup would repeat on every tick while the flag stayed set.
				if (executeCast) {
					executeCast = false;

					if (target != null) {

						// Apply damage
						target.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers,
											DamageType.Magical), true);

						// Apply knockup
						SkillHelper.ApplySmallKnockup(Caster, target);

						// Sound			
						if (!SoundHitName.Equals(""))
						{
							// The volume depends on the distance between the player and the
							// target.
							Sound.Play(SoundHitName, Sound.GetVolume(Caster.ParentLevel.Player.Position, target.Position));
						}
					}
				}

				if (target != null && volcanoEffect != null) {
					volcanoEffect.Effect.Position = target.Position;
				}
			}
		}

		public override bool Activate(Vector position, bool direct)
		{
			if (base.Activate(position, direct)) {
				Vector attackPoint = Caster.TargetUnit != null ? Caster.TargetUnit.Position : Caster.Position;

				float distance = 0;
				// Cleared first, so a cast that finds no enemy leaves Tick with nothing to hit,
				// not the previous cast's unit.
				target = null;

				Caster.ParentLevel.ForEachEntity2D((entity) => {
					BaseUnit enemy = entity as BaseUnit;

					if (enemy != null && enemy != Caster && enemy.IsDead == false && enemy.Team != Caster.Team &&
						(enemy.RecieveFriendlyFire || enemy.Team != 0))
					{
						float tempDistance = (Caster.Position - enemy.Position).LengthSquared;
 
						if (target == null || (tempDistance < distance))
						{
							distance = tempDistance;
							target = enemy;
						}
					}
					return true;
				}, attackPoint, AoERange);

				if (target != null) {
					// The stun and burn apply at activation, before the delayed damage in Tick.
					StunningBuff spell = new StunningBuff(Caster, 6, "");
					spell.Activate(target);

					BurningBuff modifier = new BurningBuff(Caster, 3, MediumShake, "BurningDebuff", this);
					modifier.Setup(Caster.BuffProperties.WeaponDamage);
					modifier.Activate(target);

					volcanoEffect = EditorEffect.Activate(EffectName, target.Position);
				}

				return true;
			}
			return false;
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			// Registers the LightBomb effects as well as the burning debuff used by Activate.
			data.AddEffect("LightBomb", 3);
			data.AddEffect("LightBombExplode", 3);
			data.AddEffect("BurningDebuff", 3);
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
