namespace Soulcraft.Entities.Projectiles
{
using System.Collections.Generic;
using System.Linq;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Delta.PhysicsEngine;
using Delta.Rendering.Effects;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Skills;

/// <summary>
/// Class for projectiles.
/// </summary>
public class PlayerModelProjectile : ModelProjectile
{
	/// <summary>
	/// Whether the projectile is only affecting the target it hits.
	/// </summary>
	public bool IsSingleTarget;

	/// <summary>
	/// Initializes a new instance of the <see cref="PlayerModelProjectile"/> class.
	/// </summary>
	/// <param name="setCaster">Caster that created the skill.</param>
	/// <param name="setPosition">Position the skill fired from.</param>
	/// <param name="setDirection">Direction of the skill.</param>
	/// <param name="setSpeed">Speed of the skill.</param>
	/// <param name="setDistance">Distance after which skill is given.</param>
	/// <param name="setDamage">Hp given the skill will do.</param>
	/// <param name="setRadius">Radius where Projectile will hit.</param>
	/// <param name="setTrailEffectName">Trail effect name.</param>
	/// <param name="setImpectEffectName">Impact effect name.</param>
	/// <param name="setModel">Model that should be used.</param>
	/// <param name="spawnExplosionOnDistanceReached">Whether to spawn an explosion when the distance limit is reached.</param>
	public PlayerModelProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setRadius, string setTrailEffectName, string setImpectEffectName, Model setModel, bool spawnExplosionOnDistanceReached) : base(setCaster, setPosition, setDirection, setSpeed, setDistance, setDamage, setRadius, setTrailEffectName, setImpectEffectName, setModel, spawnExplosionOnDistanceReached)
	{
	}

	/// <summary>
	/// Something has been hit.
	/// </summary>
	/// <param name="hitUnit">Unit that has collided.</param>
	/// <returns>Whether to stop ticking the projectiles.</returns>
	protected override bool OnHit(BaseUnit hitUnit)
	{
		if (hitUnit != null)
		{
			// Neutral units are hit only if they are chests struck by a player, and teammates only
			// if they accept friendly fire.
			if (hitUnit.Team == this.Damage.Skill.Caster.Team && !hitUnit.RecieveFriendlyFire || hitUnit.Team == UnitTeam.Neutral && (!(hitUnit is Chest) || !(this.Caster is BasePlayer)))
			{
				return false;
			}
		}

		if (hitUnit != null)
		{
			hitUnit.TakeDamage(this.Caster, this.Damage, true);
			SkillHelper.ApplyBigKnockback(this.Caster, hitUnit, true, false, this.Position, false);
			new InteruptionBuff(this.Caster, 0.9f, string.Empty, true).Activate(hitUnit);

			if (this.HitSoundName != string.Empty && this.ParentLevel != null)
			{
				Sound.Play(this.HitSoundName, Sound.GetVolume(this.ParentLevel.Player.Position, this.Position));
			}

			if (Setup.HdPhysics == true)
			{
				Physics.ApplyExplosion(this.Position, 20.0f);
			}

			if (this.ShakeStrength > 0.0f)
			{
				SoulcraftLevel.AddShake(1.0f, this.ShakeStrength, 2.0f);
			}

			// The splash here runs only when a unit was hit and an explosion effect is set, with
			// radius four times the hit radius.
			if (this.explosionEffectName != string.Empty && this.spawnExplosionEffect)
			{
				EditorEffect.Activate(this.explosionEffectName, Position);
				this.ParentLevel.ForEachEntity2D(
					delegate (BaseEntity entity)
					{
						BaseUnit unitCollided = entity as BaseUnit;

						if (unitCollided != null && unitCollided != this.Caster && !unitCollided.IsDead && unitCollided != hitUnit)
						{
							if (unitCollided.Team != this.Caster.Team && unitCollided.Team != UnitTeam.Neutral || unitCollided.RecieveFriendlyFire)
							{
								if (!this.IsSingleTarget)
								{
									// Splash damage is a quarter of the main strength as physical
									// damage; single-target shots still knock back and interrupt.
									unitCollided.TakeDamage(this.Caster, new Damage(this.Caster.Level, this.Damage.Strength * 0.25f, null, this.Damage.ArmorModifiers, DamageType.Physical), true);
								}

								SkillHelper.ApplyBigKnockback(this.Caster, unitCollided, true, false, this.Position, false);
								new InteruptionBuff(this.Caster, 0.9f, string.Empty, true).Activate(unitCollided);
							}
						}

						// Returning true keeps visiting every unit in range so the splash hits
						// them all.
						return true;
					},
					Position, this.Radius * 4.0f);
			}
		}

		if (this.TrailEffect != null)
		{
			if (this.DeactiveTrailEffectOnHit)
			{
				this.TrailEffect.Effect.Deactivate();
			}
			else
			{
				this.TrailEffect.Effect.StopEmitters();
			}
		}

		if (this.Return)
		{
			this.returnToCaster = true;
		}
		else
		{
			this.ParentLevel.Remove(this);
			// Without Return, a projectile that hit no unit splashes at six times the radius
			// instead.
			if (hitUnit == null && this.explosionEffectName != string.Empty && this.spawnExplosionEffect)
			{
				EditorEffect.Activate(this.explosionEffectName, Position);
				this.ParentLevel.ForEachEntity2D(
					delegate(BaseEntity entity)
					{
						BaseUnit unitCollided = entity as BaseUnit;

						if (unitCollided != null && unitCollided != this.Caster && !unitCollided.IsDead && unitCollided != hitUnit)
						{
							// Like the first splash, this one skips neutral units.
							if (unitCollided.Team != this.Caster.Team && unitCollided.Team != UnitTeam.Neutral || unitCollided.RecieveFriendlyFire)
							{
								if (!this.IsSingleTarget)
								{
									unitCollided.TakeDamage(this.Caster, new Damage(this.Caster.Level, this.Damage.Strength * 0.25f, null, this.Damage.ArmorModifiers, DamageType.Physical), true);
								}

								SkillHelper.ApplyBigKnockback(this.Caster, unitCollided, true, false, this.Position, false);
								new InteruptionBuff(this.Caster, 0.9f, string.Empty, true).Activate(unitCollided);
							}
						}

						return true;
					},
				Position, this.Radius * 6.0f);
			}
		}

		return true;
	}
}
}
