/*
 * Enters a timed berserker mode. Activate turns on the ember effect, adds critical-chance, armor
 * and magic-resistance buffs to the caster, shakes the screen, and damages and stuns enemies
 * within AoERange. ActivateEffect tints the caster with BerserkerColor. Tick counts berserker time
 * with its own flag rather than IsActive and ends the mode after 9.75 s. Outside berserker mode,
 * every Tick turns the ember buff off and resets the tint.
 */
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;
using BralaVan;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Skills.Shapes.Viking
{
	public class VikingArmorSkill : ActiveSkill
	{
		public static readonly PreciseColor BerserkerColor = new PreciseColor(0.6f, 0.2f, 0.0f);

		private float activeTime;
		bool isInBerserkerMode;

		public VikingArmorSkill() : this(null) { }

		/// <summary>
		/// A single buff instance is kept for the skill's lifetime and activated again on each use.
		/// </summary>
		private EmberEffectBuff emberEffectBuff = new EmberEffectBuff();

		public VikingArmorSkill(BaseUnit setCaster) : base(TrackingType.Armor, "VikingArmorSkill", setCaster, EquipmentType.Armor, UnitRace.Angel)
		{
			AnimationName = "Revive";
		}

		public override void ActivateEffect()
		{
			base.ActivateEffect();

			EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);

			Caster.Model.BlendColor = BerserkerColor;
		}

		public override void Tick()
		{
			base.Tick();

			if (isInBerserkerMode)
			{			
				this.activeTime += Time.Delta;

				// Ends berserker mode on the first tick at or past 9.75 s and sets the blend
				// colour back to black.
				if (activeTime >= 9.75f)
				{
					this.isInBerserkerMode = false;
					this.activeTime = 0.0f;
					Caster.Model.BlendColor = PreciseColor.Black;
				}

				if (Time.CheckEvery(1.0f))
				{
					// The first second is skipped, so the deactivate sound plays once per second
					// only from 1 s onward.
					if(activeTime >= 1.0f)
						Sound.Play(SoundDeactivateName);
				}
			}
			else
			{
				emberEffectBuff.Deactivate();

				// Writes the colour only when a model exists and its colour differs from black.
				if (Caster.Model != null && Caster.Model.BlendColor != PreciseColor.Black)
				{
					Caster.Model.BlendColor = PreciseColor.Black;
				}
			}
		}
		
		public override bool Activate(Vector targetPosition, bool direct)
		{			
			if (base.Activate(Caster.Position, direct))
			{
				this.activeTime       = 0.0f;
				this.isInBerserkerMode = true;

				emberEffectBuff.Activate(Caster.Unit);

				AddCriticalChanceIncreaseBuff();
				AddArmorIncreaseBuff();
				AddMagicResistanceIncreaseBuff();

				SoulcraftLevel.AddShake(1.0f, 0.5f, 2.0f);	

				SoulcraftLevel level = Caster.ParentLevel;
				level.ForEachEntity2D(delegate(BaseEntity entity)				
				{
					BaseUnit unit = entity as BaseUnit;
					if (unit != null && unit != Caster && unit.Team != Caster.Team)
					{
						if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
						{
							// Enemies take half of Damage once on activation; Damage 80 deals 40.
							unit.TakeDamage(Caster, new Damage(Caster.Level, Damage * 0.5f, this, ArmorModifiers, DamageType.Magical), true);

							StunningBuff buff = new StunningBuff(Caster, 2.0f, "Stun");
							buff.Activate(unit);
						}
					}

					return true;
				}, Caster.Position, AoERange);			

				return true;
			}
			return false;
		}

		private void AddCriticalChanceIncreaseBuff()
		{
			// Kinda hacky to use the Caster as caster AND target? But it works!
			CriticalChanceIncreaseBuff criticalChanceBuff = new CriticalChanceIncreaseBuff(Caster.Unit, 20.0f);
				// The modifier is a fixed 100 whatever the current stats; ApplyValues, Activate
				// and AddBuff then run in that order.
				criticalChanceBuff.Modifier = 100.0f;
				criticalChanceBuff.ApplyValues(Caster.BuffProperties);
				criticalChanceBuff.Activate(Caster.Unit);
				Caster.Unit.AddBuff(criticalChanceBuff);
		}

		private void AddArmorIncreaseBuff()
		{
			// Kinda hacky to use the Caster as caster AND target? But it works!
			ArmorIncreaseBuff armorBuff = new ArmorIncreaseBuff(Caster.Unit, 20.0f);
				// Modifier is 25 while Armor is 20 or less, otherwise Armor × 1.25: armor 10 gives
				// 25, armor 40 gives 50.
				armorBuff.Modifier = Caster.BuffProperties.Armor <= 20.0f ? 25.0f : Caster.BuffProperties.Armor * 1.25f;
				armorBuff.ApplyValues(Caster.BuffProperties);
				armorBuff.Activate(Caster.Unit);
				Caster.Unit.AddBuff(armorBuff);
		}

		private void AddMagicResistanceIncreaseBuff()
		{
			// Kinda hacky to use the Caster as caster AND target? But it works!
			MagicResistanceIncreaseBuff magicResistanceBuff = new MagicResistanceIncreaseBuff(Caster.Unit, 20.0f);
				// Same rule as the armor buff: resistance 16 gives 25, resistance 30 gives 37.5.
				magicResistanceBuff.Modifier = Caster.BuffProperties.MagicResistance <= 20.0f ? 25.0f : Caster.BuffProperties.MagicResistance * 1.25f;
				magicResistanceBuff.ApplyValues(Caster.BuffProperties);
				magicResistanceBuff.Activate(Caster.Unit);
				Caster.Unit.AddBuff(magicResistanceBuff);
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);

			// Adds the ember buff's own preload data to the base skill's.
			emberEffectBuff.GetPreloadData(data);
		}
	}
}
