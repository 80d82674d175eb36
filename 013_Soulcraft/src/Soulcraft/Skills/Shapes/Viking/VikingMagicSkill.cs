/*
 * Grants the caster a move-speed buff. While active, it pulses area damage: every Duration ×
 * LightShake seconds, each eligible enemy within AoERange takes damage and a small knockback, with
 * a hit sound and screen shake when anything was hit. IncreasePercentage sets the speed buff's
 * strength. It is seeded from the GameplayValues defaults for this type and is saved to and loaded
 * from XML only in StaticMode.
 */
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Helpers;
using Soulcraft.Controller;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using BralaVan;
using Delta.Utilities.Datatypes;

using Delta.Utilities.Xml;
using System;
using System.Globalization;
using System.ComponentModel;

namespace Soulcraft.Skills.Shapes.Viking
{
	public class VikingMagicSkill : ActiveSkill
	{
		const string IncreasePercentageProperty = "IncreasePercentage";

		[
			Description("The amount of increase the buff gives."),
			Browsable(true),
			CategoryAttribute("Utility")
		]
		public float IncreasePercentage {set; get;}

		private EditorEffect effect;

		public VikingMagicSkill() : this(null) { }

		public VikingMagicSkill(BaseUnit setCaster) : base(TrackingType.Magic, "VikingMagicSkill", setCaster, EquipmentType.Amulet, UnitRace.Angel)
		{
			AnimationName = "ThreeSixtySlash";

			// Defaults are looked up by runtime type name; when none are found, IncreasePercentage
			// keeps its default of 0.
			VikingMagicSkill defaults = GameplayValues.GetDefaultValueObject(GetType().Name) as VikingMagicSkill;
			if (defaults != null)
			{
				this.IncreasePercentage = defaults.IncreasePercentage;
			}
		}

		public override void ActivateEffect()
		{
			base.ActivateEffect();

			effect = EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
		}

		public override bool Activate(Vector position, bool direct)
		{		
			if (base.Activate(Caster.Position, direct))
			{	
				MoveSpeedIncreaseBuff buff = new MoveSpeedIncreaseBuff(Caster, Duration, IncreasePercentage, String.Empty);
					buff.Activate(Caster.Unit);
				return true;
			}

			return false;
		}

		public override void Tick()
		{
			base.Tick();

			if (IsActive)
			{
				if (effect != null)
				{
					effect.Effect.Position = Caster.Position + SoulcraftLevel.EffectOffsetFromGround;
				}

				// Pulse interval and per-pulse damage use the same factor, so damage per second
				// equals Damage: Duration 4 and LightShake 0.25 give a pulse every 1 s dealing
				// Damage × 1.
				if (Time.CheckEvery(Duration * LightShake))
				{
					// The physics explosion runs only with HdPhysics and does not change the
					// damage below.
					if (Setup.HdPhysics)
						Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 20.0f);

					bool playHitSound = false;

					Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
					{
						BaseUnit unit = entity as BaseUnit;
						if (unit != null && unit != Caster && unit.IsDead == false && unit.Team != Caster.Team)
						{
							if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
							{
								unit.TakeDamage(Caster, new Damage(Caster.Level, Damage * Duration * LightShake, this, ArmorModifiers, DamageType.Magical), true);

								SkillHelper.ApplySmallKnockback(Caster, unit, true, true, Caster.Position, false);

								playHitSound = true;
							}
						}

						return true;
					}, Caster.Position, AoERange);

					if (playHitSound)
					{
						Sound.Play(SoundHitName);	
						SoulcraftLevel.AddShake(1.0f, LightShake, 2.0f);
					}
				}
			}
		}

		public override bool Deactivate()
		{
			if (base.Deactivate())
			{
				if (effect != null)
				{
					effect.Deactivate();
				}

				return true;
			}
			return false;
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml(parentNode, info);

			if (info.Mode == LoadSaveMode.StaticMode)
			{
				// Written with the invariant culture so the decimal point is the same on any
				// system locale, matching the parse in LoadFromXml.
				node.AddAttribute(IncreasePercentageProperty, this.IncreasePercentage.ToString(CultureInfo.InvariantCulture.NumberFormat));
			}
			
			return node;
		}

		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);

			if (info.Mode == LoadSaveMode.StaticMode)
			{
				// float.Parse throws when the attribute text is not a valid number in the
				// invariant format.
				this.IncreasePercentage = float.Parse(node.GetAttribute(IncreasePercentageProperty, false), CultureInfo.InvariantCulture.NumberFormat);
			}
		}
	}
}
