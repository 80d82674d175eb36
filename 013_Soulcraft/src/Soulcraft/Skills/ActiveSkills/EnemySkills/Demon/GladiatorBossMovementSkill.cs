/*
 * Boss charge skill. On activation the caster gets a damage reduction buff (factor 0.9 for the
 * skill's Duration) and stops being solid. While the skill is active, each Tick moves the caster
 * along its direction at 2.3 times its move speed and keeps the effect at the caster. At intervals
 * of Duration * LightShake it deals magical damage with a small knockback to hostile units within
 * AoERange. Deactivate makes the caster solid again.
 */
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Skills;
using Soulcraft.UI;
using Delta;
using BralaVan;
using Delta.InputSystem.Devices;
using Delta.Rendering;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
	public class GladiatorBossMovementSkill : MovementSkill
	{
		private EditorEffect effect;
		public GladiatorBossMovementSkill () : this (null)
		{
		}

		public GladiatorBossMovementSkill (BaseUnit setCaster) : base (TrackingType.Movement, "GladiatorBossMovementSkill", setCaster, UnitRace.Demon)
		{
			AnimationName = "DevineCharge";
			effect = null;
		}

		public override void ActivateEffect ()
		{
			base.ActivateEffect ();
			effect = EditorEffect.Activate (EffectName, Caster.Position);
		}

		public override bool Activate (Vector position, bool direct)
		{
			if (base.Activate (Caster.Position, direct)) {
				DamageReductionBuff damageReductionBuff = new DamageReductionBuff (Caster, Duration, 0.9f, "");
				damageReductionBuff.Activate (Caster.Unit);
				Caster.Unit.IsSolid = false;
				return true;
			}
			return false;
		}

		public override void Tick ()
		{
			base.Tick ();
			if (IsActive) {
				Caster.Position += Caster.Direction * (2.3f * Caster.MoveSpeed * Time.Delta);
				if (effect != null) {
					effect.Effect.Position = Caster.Position + Vector.UnitZ;
					effect.Effect.Rotation = -Caster.Orientation;
				}
				if (Time.CheckEvery (Duration * LightShake)) {
					bool playHitSound = false;
					// Each pulse deals Damage scaled by the interval length; with Duration 2 and
					// LightShake 0.25, a pulse every 0.5 deals 0.5 * Damage.
					Damage dmg = new Damage (Caster.Level, Damage * Duration * LightShake, this, ArmorModifiers, DamageType.Magical);
					Caster.ParentLevel.ForEachEntity2D (delegate(BaseEntity entity) {
						BaseUnit unit = entity as BaseUnit;
						// Hits units of other teams; player-team units are hit only when they
						// receive friendly fire.
						if (unit != null && unit != Caster && unit.Team != Caster.Team && (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Player)) { 
							unit.TakeDamage(Caster, dmg, true);
							SkillHelper.ApplySmallKnockback (Caster, unit, true, true, Caster.Position, false);
							playHitSound = true;
						}
						return true;
					}, Caster.Position, AoERange);
					// The hit sound plays at most once per pulse, however many units were hit.
					if (playHitSound) {
						Sound.Play (SoundHitName);
					}
				}
			}
		}

		public override bool Deactivate ()
		{
			if (base.Deactivate ()) {
				Caster.Unit.IsSolid = true;
				return true;
			}
			return false;
		}
	}
}
