namespace Soulcraft.Entities.Projectiles
{
using System;
using System.Collections.Generic;
using BralaVan;
using Delta.PhysicsEngine;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Delta.Rendering.Effects;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Skills;

/// <summary>
/// Class for projectiles.
/// </summary>
public class BoomerangProjectile : ModelProjectile
{
	/// <summary>
	/// List of units that are already hit since the BoomerangProjectile is constantly flying back and forth between the target and the caster.
	/// </summary>
	private List<BaseUnit> listOfHitUnits = new List<BaseUnit>();

	/// <summary>
	/// Scale factor of the boomerang.
	/// </summary>
	private float scaleFactor;

	/// <summary>
	/// Initializes a new instance of the <see cref="BoomerangProjectile"/> class.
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
	/// <param name="setModel">Impact Boomerang model.</param>
	/// <param name="spawnExplosionOnDistanceReached">Whether to spawn an explosion when the distance limit is reached.</param>
	public BoomerangProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setRadius, string setTrailEffectName, string setImpectEffectName, Model setModel, bool spawnExplosionOnDistanceReached) : base(setCaster, setPosition, setDirection, setSpeed, setDistance, setDamage, setRadius, setTrailEffectName, setImpectEffectName, setModel, spawnExplosionOnDistanceReached)
	{
	}

	/// <summary>
	/// Ticks the entity.
	/// </summary>
	public override void Tick()
	{
		float movement = this.Speed * Time.Delta;

		if (this.Rotate)
		{
			this.Orientation += this.RotationAmount * movement;
		}

		if (!this.returnToCaster)
		{
			// While flying outward any hit may spawn the explosion; reaching the distance limit
			// resets this from the constructor flag.
			this.spawnExplosionEffect = true;
			this.Position += this.direction * movement;

			if (this.ParentLevel != null)
			{
				Ray ray = new Ray(this.Position, -Vector.UnitZ);
				Vector hitVector;
				Vector resultingNormal;
				if (this.ParentLevel.RayGroundCast(ray, out hitVector, out resultingNormal))
				{
					this.Position = hitVector + (Vector.UnitZ * this.FlyHeight);
				}
				else
				{
					// With no ground below, the projectile counts as hitting nothing, which either
					// removes it or sends it back.
					this.OnHit(null);
				}

				this.ParentLevel.ForEachEntity2D(
					delegate(BaseEntity entity)
					{
						BaseUnit unitCollided = entity as BaseUnit;
						if (unitCollided != null)
						{
							if (unitCollided.Team != this.Caster.Team || unitCollided.RecieveFriendlyFire)
							{
								if (!unitCollided.IsDead)
								{
									this.OnHit(unitCollided);
									// Returning false stops the search after the first valid unit.
									return false;
								}
							}
						}

						return true;
					}
				, this.Position, this.Radius);
			}

			this.Distance -= movement;
			if (this.Distance <= 0.0f)
			{
				this.spawnExplosionEffect = this.spawnExplosionOnDistanceReached;
				this.OnHit(null);
			}
		}
		else
		{
			Vector hitVector;
			Vector resultingNormal;
			Vector dif = this.Caster.Position - this.Position;
			dif.Normalize();
			this.Position += dif * movement;
			if (this.ParentLevel != null)
			{
				Ray ray = new Ray(this.Position, -Vector.UnitZ);
				if (this.ParentLevel.RayGroundCast(ray, out hitVector, out resultingNormal))
				{
					// On the way back the flight height is a fixed 2 units rather than FlyHeight.
					this.Position = hitVector + (Vector.UnitZ * 2.0f);
				}

				this.ParentLevel.ForEachEntity2D(
					delegate(BaseEntity entity)
					{
						BaseUnit unitCollided = entity as BaseUnit;
						if (unitCollided != null)
						{
							// On return every living unit but the caster is hit, regardless of
							// team; OnHit filters teams and repeats.
							if (unitCollided != this.Caster && !unitCollided.IsDead)
							{
								this.OnHit(unitCollided);
								return false;
							}
						}

						return true;
					}
				, this.Position, this.Radius);
			}

			if (this.ParentLevel != null)
			{
				this.ParentLevel.ForEachEntity2D(
					delegate(BaseEntity entity)
					{
						BaseUnit unitCollided = entity as BaseUnit;
						// Reaching the caster ends the flight and shows the caster's weapon again.
						if (unitCollided == this.Caster)
						{
							unitCollided.ShowWeapon = true;
							if (this.ParentLevel != null)
							{
								this.ParentLevel.Remove(this);
							}

							return false;
						}

						return true;
					},
				this.Position, this.Radius);
			}
		}

		if (this.TrailEffect != null)
		{
			this.TrailEffect.Effect.Position = this.Position;
		}
	}

	/// <summary>
	/// Set the scale of the boomerang model.
	/// </summary>
	/// <param name="scale">Scale factor of the boomerang model.</param>
	public void SetScaleFactor(float scale)
	{
		this.scaleFactor = scale;
	}

	/// <summary>
	/// Renders the this skill.
	/// </summary>
	public override void Render()
	{
		base.Render();

		if (this.model != null && this.IsVisible)
		{
			if (this.scaleFactor != 0.0f)
			{
				// The scale is applied before the draw matrix so it scales the model in its own
				// space; zero means no scaling.
				this.DrawMatrix = Matrix.CreateScale(this.scaleFactor) * this.DrawMatrix;
			}

			this.model.Draw(ref this.DrawMatrix);
		}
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
			if (hitUnit == this.Caster || (hitUnit.Team == this.Damage.Skill.Caster.Team && !hitUnit.RecieveFriendlyFire) || (hitUnit.Team == UnitTeam.Neutral && !(hitUnit is Chest)))
			{
				// Returning false lets the collision search continue to the next unit.
				return false;
			}
		}

		// Each unit takes damage only once per leg, since the list is cleared when turning back.
		if (hitUnit != null && !this.listOfHitUnits.Contains(hitUnit))
		{
			hitUnit.TakeDamage(this.Caster, this.Damage, true);
			this.listOfHitUnits.Add(hitUnit);

			if (hitUnit.Stunable)
			{
				new InteruptionBuff(this.Caster, 1.5f, string.Empty, true).Activate(hitUnit);
			}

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

			if (this.explosionEffectName != string.Empty && this.spawnExplosionEffect)
			{
				EditorEffect.Activate(this.explosionEffectName, Position);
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

		// Only a miss or the distance limit turns a returning projectile back; a unit hit keeps it
		// flying.
		if (this.Return && hitUnit == null)
		{
			this.returnToCaster = true;
			this.listOfHitUnits.Clear();
		}
		else if (!this.Return)
		{
			// Without Return the projectile is removed on any call, hit or miss.
			this.ParentLevel.Remove(this);
			if (this.explosionEffectName != string.Empty && this.spawnExplosionEffect)
			{
				EditorEffect.Activate(this.explosionEffectName, Position);
			}
		}

		return true;
	}
}
}
