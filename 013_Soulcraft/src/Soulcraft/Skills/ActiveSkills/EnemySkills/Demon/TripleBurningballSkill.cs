/*
 * Fires three BurningballProjectiles on the tick where executeCast is set, one along the caster's
 * direction and two turned by the shared Left22Degree and Right22Degree matrices. Each projectile
 * carries magical Damage, the ShadowBoltDebuff effect name and a second Damage of the same value.
 * ExplosionEffectName starts from the gameplay default object and persists as an XML attribute.
 */
using System;
using System.ComponentModel;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Equipment;
using Delta.Utilities.Xml;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
	/// <summary>
	/// Casts 3 burningballs including shadowbolt effect under the cursor.
	/// </summary>
	public class TripleBurningballSkill : ActiveSkill
	{
		private const string ExplosionEffectNameProperty = "ExplosionEffectName";

		[Browsable(true)]
		[Category("Effect")]
		[Description("Name of fireball explosion effect.")]
		public string ExplosionEffectName { get; set; }

		// Matrix
		private static Matrix Left22Degree = Matrix.CreateRotationZ(-22.0f);
		/// <summary>
		/// Static, so every instance shares the two rotations used for the side projectiles.
		/// </summary>
		private static Matrix Right22Degree = Matrix.CreateRotationZ(22.0f);

		public TripleBurningballSkill() : this(null)
		{
		}

		public TripleBurningballSkill(BaseUnit setCaster) :
			base(TrackingType.TripleBurningball, "Burningball", setCaster, EquipmentType.Weapon, UnitRace.None)
		{
			AnimationName = "Attack";
			
			this.PlayActivateSoundOnFinishedDelay = true;

			// The default object is looked up by this class's own name but cast to
			// BurningballSkill. If it is not one, the cast gives null and ExplosionEffectName
			// stays unset.
			BurningballSkill sampleObject = Soulcraft.Engine.GameplayValues.GetDefaultValueObject(this.GetType().Name) as BurningballSkill;
			if (sampleObject != null)
			{
				ExplosionEffectName = sampleObject.ExplosionEffectName;
			}
		}

		public override void Tick()
		{
			base.Tick();

			if (executeCast)
			{
				// The flag is cleared first, so one trigger fires a single volley, even when no
				// level is present to receive it.
				executeCast = false;

				if (this.Caster.ParentLevel != null)
				{
					Vector left22RotatedDirection = this.Caster.Direction;
					Vector.Transform(ref left22RotatedDirection, ref Left22Degree, ref left22RotatedDirection);
					// Each rotated copy is normalized so the side projectiles get unit-length
					// directions; the center one uses Caster.Direction as it is.
					left22RotatedDirection.Normalize();
					Vector right22RotatedDirection = this.Caster.Direction;
					Vector.Transform(ref right22RotatedDirection, ref Right22Degree, ref right22RotatedDirection);
					right22RotatedDirection.Normalize();
					BurningballProjectile burningballProjectile = new BurningballProjectile(
							this.Caster,
							this.Caster.Direction,
							ProjectileSpeed,
							AoERange,
							EffectName,
							5.0f,
							new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical),
							"ShadowBoltDebuff",
							new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical));
					burningballProjectile.HitSoundName = this.SoundHitName;
					this.Caster.ParentLevel.Add(burningballProjectile);
					
					BurningballProjectile burningballProjectile2 = new BurningballProjectile(
							this.Caster,
							left22RotatedDirection,
							ProjectileSpeed,
							AoERange,
							EffectName,
							5.0f,
							new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical),
							"ShadowBoltDebuff",
							new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical));
					burningballProjectile2.HitSoundName = this.SoundHitName;
					this.Caster.ParentLevel.Add(burningballProjectile2);
					
					BurningballProjectile burningballProjectile3 = new BurningballProjectile(
							this.Caster,
							right22RotatedDirection,
							ProjectileSpeed,
							AoERange,
							EffectName,
							5.0f,
							new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical),
							"ShadowBoltDebuff",
							new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical));
					burningballProjectile3.HitSoundName = this.SoundHitName;
					this.Caster.ParentLevel.Add(burningballProjectile3);
				}
			}
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			// Three instances are preloaded, one for each projectile's ShadowBoltDebuff.
			data.AddEffect("ShadowBoltDebuff", 3);
		}

		public override string GetNamePrefix()
		{
			return "";
		}

		public override string GetNameSuffix()
		{
			return "";
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml(parentNode, info);
			node.AddAttribute(ExplosionEffectNameProperty, ExplosionEffectName);
			return node;
		}

		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);
			// The attribute name is the same one SaveToXml writes.
			this.ExplosionEffectName = node.GetAttribute(ExplosionEffectNameProperty, false);
		}
	}
}
