/*
 * Runs a guardian armor aura of fire centred on the caster. ActivateEffect starts the aura effect
 * and a looping sound, and Tick keeps the effect on the caster's current position. Every half
 * second, each enemy within AoERange of the caster takes full Damage and receives a burning
 * debuff. Deactivate stops the emitters and the looping sound before handing over to the base
 * class.
 */
using BralaVan;
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.ArmorSkills
{
	public class RingOfFireSkill : MagicDamageSkill
	{
		private EditorEffect fireAuraEffect;
		private Delta.Multimedia.Sound activeSound;

		#region - - - - - - Constructors - - - - - -

		public RingOfFireSkill()
		: this(null)
		{
		}

		public RingOfFireSkill(ICaster setCaster)
		: base(TrackingType.RingOfFire, "RingOfFire", setCaster, EquipmentType.Armor, UnitRace.Guardian)
		{
			AnimationName = "";
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override void Tick()
		{
			base.Tick();

			if (IsActive) {
				if (fireAuraEffect != null) {
					fireAuraEffect.Effect.Position = Caster.Position + SoulcraftLevel.EffectOffsetFromGround;
				}

				// Every qualifying enemy in range takes the full Damage on each pulse, so an enemy
				// that stays inside is hit twice per second.
				if (Time.CheckEvery(0.5f))
				{
					Caster.ParentLevel.ForEachEntity2D((entity) => {
						BaseUnit enemy = entity as BaseUnit;

						// Team-0 units are skipped unless they accept friendly fire. Allies of the
						// caster are always skipped.
						if (enemy != null && enemy != Caster && enemy.IsDead == false && enemy.Team != Caster.Team &&
							(enemy.RecieveFriendlyFire || enemy.Team != 0))
						{
							// Apply damage
							enemy.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers,
												DamageType.Magical), true);

							// A new burning debuff is built for every enemy on every pulse. It is
							// scaled from the caster's weapon damage through Setup.
							BurningBuff modifier = new BurningBuff(Caster, 3, MediumShake, "BurningDebuff", this);
							modifier.Setup(Caster.BuffProperties.WeaponDamage);
							modifier.Activate(enemy);
						}
						return true;
					}, Caster.Position, AoERange);
				}
			}
		}

		public override void ActivateEffect()
		{
			fireAuraEffect = EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
			
			// Sound
			if (SoundActiveName != "")
			{
				// The looping sound is kept in activeSound so Deactivate can stop it. Without it
				// the loop would keep playing.
				activeSound = Sound.Play(SoundActiveName, 1, true);
			}
		}

		public override bool Deactivate()
		{
			if (fireAuraEffect != null) {
				fireAuraEffect.Effect.StopEmitters();
			}
			
			// Sound
			if (activeSound != null)
			{
				Sound.Stop(activeSound);
				activeSound = null;
			}
			return base.Deactivate();
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			// Matches the BurningDebuff effect name that Tick passes to each burning buff.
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
