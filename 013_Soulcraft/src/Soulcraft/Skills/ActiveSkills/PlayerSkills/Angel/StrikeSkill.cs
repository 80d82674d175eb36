/*
 * Handles a sword swing that also turns the caster toward the nearest enemy. Activate spawns the
 * swing effect and sets forceFindTarget. While the skill is active, each Tick applies the hit once
 * when executeCast is set, refreshes autoAimTarget every quarter second or when forced, and points
 * Caster.AttackData at that target.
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
using Soulcraft.Controller;
using Soulcraft.Entities;



namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
	/// <summary>
	/// A skill for player stuff.
	/// </summary>
	public class StrikeSkill : ActiveSkill
	{
		#region Member

		/// <summary>
		/// The nearest enemy the caster aims at automatically.
		/// </summary>
		private BaseUnit autoAimTarget;
		/// <summary>
		/// Forces a new target search on the next tick.
		/// </summary>
		private bool forceFindTarget;
		#endregion
		#region Constructor
		/// <summary>
		/// Creates a new skill.
		/// </summary>
		public StrikeSkill() : this(null)
		{ }
		/// <summary>
		/// Creates a new skill.
		/// </summary>
		public StrikeSkill(BaseUnit setCaster) : base("Strike", setCaster, EquipmentType.Weapon, UnitRace.Angel)
		{
			AnimationName = "SwordAttack1";
			UIMaterialName = "SkillStrike";
			SoundHitName = "wpn_hit_steel_flesh_1";
		}
		/// <summary>
		/// Activates the skill.
		/// </summary>
		public override bool Activate(Vector position)
		{
			// The position argument is ignored, and activation always uses the caster's own
			// position.
			if (base.Activate(Caster.Position))
			{
				// The effect is placed a quarter of AoERange ahead along the facing and one unit
				// up, e.g. one unit ahead for an AoERange of 4.
				var effect = EditorEffect.Activate(EffectName, Caster.Position + Caster.Direction * (0.25f *
					AoERange)
					+ Vector.UnitZ
					);
				if (effect != null) effect.Effect.Rotation = -Caster.Orientation;

				if (Setup.HdPhysics) Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 20);

				// Makes the next Tick search for a target at once instead of waiting for the
				// quarter-second check.
				forceFindTarget = true;
				return true;
			}
			return false;
		}
		public override void Tick()
		{
			base.Tick();

			if (IsActive)
			{

				if (executeCast)
				{
					// The flag is cleared first so that a single cast deals its damage only once.
					executeCast = false;
					bool playHitSound = false;
					Caster.ParentLevel.ForEachEntity2D(entity =>
					{
						var unit = entity as BaseUnit;
						// A unit is hit when it is within AoERange and inside the ChargeAngle
						// slice around Caster.Direction.
						if (unit != null && unit != Caster &&
							CollisionHelper.InsideUnlimitedSlice(Caster.Position, Caster.Direction, ChargeAngle, unit.Position))
						{
							unit.TakeDamage(Caster,
							new Damage(Level, Damage, this, ArmorModifiers, DamageType.Physical));

							playHitSound = true;
						}
						return true;
					}, Caster.Position, AoERange);
					if (playHitSound) Sound.Play(SoundHitName);
				}

				if (Time.CheckEvery(0.25f) || forceFindTarget)
				{
					forceFindTarget = false;
					// Autoaim
					autoAimTarget = null;
					// The search radius is 1.5 × AoERange and is compared squared, so AoERange 4
					// gives a starting limit of 36. Each closer living enemy lowers the limit, and
					// with <= a later unit at equal distance wins.
					float nearestDistanceSquared = AoERange * 1.5f * (AoERange * 1.5f);
					Caster.ParentLevel.ForEachEntity2D(entity =>
					{
						var unit = entity as BaseUnit;
						if (unit != null && unit != Caster && !unit.IsDead &&
						Caster.Team != unit.Team)
						{
							float distSquared = (unit.Position - Caster.Position).LengthSquared;
							if (distSquared <= nearestDistanceSquared)
							{
								autoAimTarget = unit;
								nearestDistanceSquared = distSquared;
							}
						}
						return true;
					}, Caster.Position, AoERange * 1.5f);

				}


				if (autoAimTarget != null)
				{
					Vector aimDir = autoAimTarget.Position - Caster.Position;
					// The aim is recomputed every tick from current positions, so it follows a
					// moving target between searches.
					Caster.AttackData = new ControllerData(Soulcraft.Helpers.AngleHelper.AngleFromDirection(aimDir), 1);
				}
				
			}
		}
		public override string GetNamePrefix()
		{
			var index = RandomHelper.RandomInt(1, 5);
			return Language.Get("skill_strike_prefix" + index);
		}
		public override string GetNameSuffix()
		{
			var index = RandomHelper.RandomInt(1, 5);
			return Language.Get("skill_strike_suffix" + index);
		}
		#endregion
	}
}
