/*
 * Turns the caster into an invincible, non-solid and weaponless damage aura for Duration. Activate
 * stores the scale and spawns an effect, Tick shrinks, hides and regrows the caster while pulsing
 * magical damage, and Deactivate restores every changed property from the stored state.
 */
using BralaVan;
using Delta.Rendering.Effects;
using Delta.Rendering.Models;
using Delta.ContentSystem.Graphics;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.I18n;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
	public class HolyWispSkill : ActiveSkill
	{
		/// <summary>
		/// Effect spawned by Activate; it may be null, so both Tick and Deactivate check it before
		/// use.
		/// </summary>
		private EditorEffect effect;

		private float defaultScale;
		/// <summary>
		/// Seconds since Activate reset it to zero; Tick compares it with 0.25 and Duration to
		/// choose the shrink, hidden or regrow phase.
		/// </summary>
		private float activeTime;
		public HolyWispSkill() : this(null)
		{ }
		public HolyWispSkill(BaseUnit setCaster) : base("Holy Wisp", setCaster, EquipmentType.Boots, UnitRace.Angel)
		{
			UIMaterialName = "SkillHolyWisp";
		}
		public override void Tick()
		{
			base.Tick();
			if (IsActive)
			{
				activeTime += Time.Delta;

				if (activeTime < 0.25f)
				{
					// Each tick removes the fraction 4 × Time.Delta of the scale, e.g. 0.08 at a
					// 0.02 s step, which leaves about a third after a quarter second.
					Caster.Scale -= Caster.Scale * (4 * Time.Delta);
				}
				else if (Duration - activeTime < 0.25f)
				{
					// In the last quarter second before Duration, the caster reappears and regrows
					// at the same rate, and Deactivate then snaps it to the stored scale.
					Caster.IsVisible = true;
					Caster.Scale += Caster.Scale * (4 * Time.Delta);
				}
				else
				{
					Caster.IsVisible = false;
				}
				if (effect != null)
				{
					effect.Effect.Position = Caster.Position + new Vector(0, 0, 1.5f);
				}

				var timeBetweenDamage = 0.25f;
				if (Time.CheckEvery(timeBetweenDamage))
				{
					// Each pulse deals a quarter of Damage, so about Damage per second at four
					// pulses a second, to every BaseUnit in AoERange except the caster.
					var damage = new Damage(Level, Damage * timeBetweenDamage, this, ArmorModifiers, DamageType.Magical);
					// WARNING: doesn't check line of sight
					bool playHitSound = false;
					Caster.ParentLevel.ForEachEntity2D(entity => 
					{
						var unit = entity as BaseUnit;
						if (unit != null && unit != Caster)
						{
							unit.TakeDamage(Caster, damage);
							playHitSound = true;
						}
						return true;
					}, Caster.Position, AoERange);
					if (playHitSound) Sound.Play(SoundHitName);
				}

			}
		}
		/// <summary>
		/// Tries to activate the skill.
		/// </summary>
		public override bool Activate(Vector targetPosition)
		{
			if (base.Activate(Caster.Position))
			{
				SoulcraftLevel.AddZoom(Duration, 0.5f, Duration * 0.5f, Duration * 0.5f);
				effect = EditorEffect.Activate(EffectName, Caster.Position + new Vector(0, 0, 1.5f));
				Caster.Invincible = true;
				Caster.IsSolid = false;
				(Caster as BasePlayer).ShowWeapon = false;
				// Only the X component is kept, and Deactivate applies it to all three axes.
				defaultScale = Caster.Scale.X;
				activeTime = 0;

				return true;
			}
			return false;
		}
		public override bool Deactivate()
		{
			if (base.Deactivate())
			{
				if (effect != null)
				{
					effect.Deactivate();
				}
				Caster.Invincible = false;
				Caster.IsSolid = true;
				Caster.IsVisible = true;
				Caster.Scale = new Vector(defaultScale, defaultScale, defaultScale);
				(Caster as BasePlayer).ShowWeapon = true;
				return true;
			}
			return false;
		}
		public override string GetNamePrefix()
		{
			var index = RandomHelper.RandomInt(1, 5);
			return Language.Get("skill_holywhisp_prefix" + index);
		}
		public override string GetNameSuffix()
		{
			var index = RandomHelper.RandomInt(1, 5);
			return Language.Get("skill_holywhisp_suffix" + index);
		}
	}
}
