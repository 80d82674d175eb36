/*
 * Runs a guardian armor skill that sends a crow swarm down a fixed strip of ground in front of the
 * caster. Activate captures the caster's position, an aim direction and the caster's orientation,
 * builds the damage rectangle from them, and starts the swarm effect. Tick waits until the skill
 * has been active for one unit of elapsedActiveTime. It then pulses every half second: each enemy
 * inside the rectangle takes damage, and one of the enemies hit is knocked back. Deactivate stops
 * the swarm effect's emitters.
 */
using System;
using System.Collections.Generic;
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.ArmorSkills
{
	public class CrowSwarmSkill : WeaponDamageSkill
	{
		private EditorEffect crowEffect;
		/// <summary>
		/// Built once in Activate and anchored at activatePosition, so if the caster moves
		/// afterwards the damage area stays where the skill was cast.
		/// </summary>
		private DamageRectangle damageRectangle;

		private Vector activatePosition;
		private Vector direction;
		/// <summary>
		/// The caster's orientation at activation. Every knockback pushes along this vector, not
		/// away from the caster's current position.
		/// </summary>
		private Vector crowDirection;

		#region - - - - - - Constructors - - - - - -

		public CrowSwarmSkill()
		: this(null)
		{
		}

		public CrowSwarmSkill(ICaster setCaster)
		: base(TrackingType.CrowSwarm, "CrowSwarm", setCaster, EquipmentType.Armor, UnitRace.Guardian)
		{
			AnimationName = "";

			crowEffect = null;
			damageRectangle = new DamageRectangle();

			activatePosition = Vector.Zero;
			crowDirection = Vector.Zero;
		}

		#endregion

		#region - - - - - - - - Methods - - - - - - - -

		public override bool Activate(Vector position, bool direct)
		{
			// A caster is required as well as a successful base activation. With no caster this
			// returns false, even though base.Activate already ran.
			if (base.Activate(position, direct) && Caster != null)
			{
				float degrees = 0;

				activatePosition = Caster.Position;

				// The aim is the raw difference between the two positions and is not normalized.
				// With no target unit, the caster's facing is used instead.
				if (Caster.TargetUnit != null) {
					direction = Caster.TargetUnit.Position - Caster.Position;
				} else {
					direction = Caster.Direction;
				}

				degrees = AngleHelper.AngleFromDirection(direction);

				var size = new Size(5, 20);
				// For a 5 by 20 size, WidthHalf is 2.5 and HeightHalf is 10. With a CastingRange
				// of 10 the offset is (-2.5, 0), which centres the strip across its width.
				damageRectangle = new DamageRectangle() {
					Origin = activatePosition,
					Direction = direction,
					RectangleOffset = new Point(-size.WidthHalf, size.HeightHalf - CastingRange),
					RectangleSize = size
				};

				// Effect
				crowEffect = EditorEffect.Activate(EffectName, activatePosition + SoulcraftLevel.EffectOffsetFromGround);
				crowEffect.Effect.Rotation = new Vector(0, 0, -degrees);
				crowDirection = Caster.Orientation;

				return true;
			}
			return false;
		}

		public override void Tick()
		{
			base.Tick();

			if (IsActive) {
				// No pulses are dealt while elapsedActiveTime is below 1.
				if (elapsedActiveTime < 1) {
					return;
				}

				// Each pulse deals half of Damage. At one pulse per 0.5 s, that adds up to about
				// Damage per second for each enemy that stays in the strip.
				if (Caster != null && Caster.ParentLevel != null && Time.CheckEvery(0.5f))
				{
					// Collects every enemy hit in this pulse. It is used only to pick the single
					// knockback target afterwards.
					List<BaseUnit> randomEnemyList = new List<BaseUnit>();
					var damage = new Damage(Caster.Level, Damage * 0.5f, this, ArmorModifiers, DamageType.Physical);

					Caster.ParentLevel.ForEachEntity((entity) => {
						BaseUnit enemy = entity as BaseUnit;

						if (enemy != null && enemy != Caster && enemy.IsDead == false && enemy.Team != Caster.Team &&
							(enemy.RecieveFriendlyFire || enemy.Team != 0))
						{
							// The hit test grows with the unit's StatMultiplier. For example, a
							// HitRadius of 1 with a multiplier of 2 is tested as radius 2.
							float tempDistance = enemy.HitRadius * enemy.StatMultiplier;

							if (damageRectangle.Intersects(enemy.Position, tempDistance))
							{
								randomEnemyList.Add(enemy);

								// Apply damage
								enemy.TakeDamage(Caster, damage, true);
							}
						}
						return true;
					});

					if(randomEnemyList.Count > 0) {
						// Only the one enemy picked here is knocked back and gets the impact
						// effect. All the other enemies hit this pulse take damage only.
						int randomEnemy = RandomHelper.RandomInt(0, randomEnemyList.Count);
						var enemy = randomEnemyList[randomEnemy];

						// Knockback
						SkillHelper.ApplySmallKnockback(Caster, enemy, true, true, crowDirection, true);
						EditorEffect.Activate("CrowImpact", enemy.Position);
					}

					// Sound			
					if (SoundHitName != "")
					{
						Sound.Play(SoundHitName);
					}
				}
			}
		}

		public override bool Deactivate()
		{
			// Emitters are stopped only if base.Deactivate succeeds. crowEffect can still be null
			// if Activate never got past its checks.
			if(base.Deactivate()) {

				if(crowEffect != null) {
					crowEffect.Effect.StopEmitters();
				}
				return true;
			}
			return false;
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			// Tick spawns one CrowImpact per pulse, and this line registers that effect with a
			// count of 5.
			data.AddEffect("CrowImpact", 5);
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
