using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Effects;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Engine;
using Delta.Utilities.Helpers;
using Soulcraft.I18n;
using Soulcraft.Equipment;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
	/// <summary>
	/// Implementation of the Bouncing Blades Skill (Angel/Amulet)
	/// </summary>
	public class BouncingBladesSkill : ActiveSkill
	{
		/// <summary>
		/// Model of the blade
		/// </summary>
		Model bladeModel;
		/// <summary>
		/// Chosen in Activate and used in Tick when executeCast is set. If no unit qualified, it
		/// stays null.
		/// </summary>
		Soulcraft.Entities.Units.BaseUnit target;

		/// <summary>
		/// Constructor
		/// </summary>
		public BouncingBladesSkill()
			: this(null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="setCaster">Caster of the spell</param>
		public BouncingBladesSkill(Soulcraft.Entities.Units.BaseUnit setCaster)
            : base("Bouncing Blades", setCaster, EquipmentType.Amulet, UnitRace.Angel)
		{
			// set as cast/channeled ability
			this.AnimationName = "CircleStrike";
			this.UIMaterialName = "SkillBouncingBlade";
		}

		/// <summary>
		/// Activates the ability
		/// </summary>
		/// <param name="position">Direction which the ability should be headed to</param>
		/// <returns>Returns true if ability activation was successful</returns>
		public override bool Activate(Vector position)
		{
			// Activation centres on the caster. The position parameter is ignored, and the aim
			// comes from Caster.Direction.
			if (base.Activate(Caster.Position))
			{                
                // create main ability effect 
                if (EffectName != "")
                {
                    EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
                }

                // Cleared first so a target from an earlier cast cannot be reused.
                target = null;
                // Starts at AoERange squared so only units within range qualify. Squared values
                // avoid a square root. With AoERange 4 the limit is 16.
                float currentTargetSquaredDistance = ((this.AoERange) * (this.AoERange));
                Caster.ParentLevel.ForEachEntity2D(delegate(Soulcraft.Entities.BaseEntity entity)
                {
                    // find closest target
                    Soulcraft.Entities.Units.BaseUnit unit = entity as Soulcraft.Entities.Units.BaseUnit;
                    // A unit is a candidate only if it is alive, solid, on another team and inside
                    // the ChargeAngle slice in front of the caster.
                    if (unit != null && unit != Caster && !unit.IsDead && unit.IsSolid && unit.Team != Caster.Team
                        && CollisionHelper.InsideUnlimitedSlice(Caster.Position, Caster.Direction, this.ChargeAngle, unit.Position))
                    {
                        // Z is dropped, so height differences do not affect which unit is closest.
                        float distance = (new Vector(Caster.Position.X, Caster.Position.Y, 0) - new Vector(unit.Position.X, unit.Position.Y, 0)).LengthSquared;
                        // Uses <=, so when two units are equally close the one visited last wins.
                        if (distance <= currentTargetSquaredDistance)
                        {
                            target = unit;
                            currentTargetSquaredDistance = distance;
                        }
                    }
                    // Always true, so every entity in range is checked.
                    return true;
                }, Caster.Position, this.AoERange);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates the skill
		/// </summary>
		public override void Tick()
		{
			base.Tick();
			// Tick acts only on the frame where executeCast is set; the flag is cleared so the
			// blade fires once per cast.
			if (this.executeCast)
			{
				// reset execute flag
				this.executeCast = false;

				// find target
				if(target != null)
				{
					// create starting projectile idea
					BouncingBladeProjectile bullet = new BouncingBladeProjectile(this.Caster, new Soulcraft.Engine.Damage(this.Level, this.Damage, this, this.ArmorModifiers, Soulcraft.Entities.Units.DamageType.Magical), this.AoERange * 2, this.ProjectileSpeed, bladeModel, "BouncingBladeTrail", "BouncingBladeImpact", target);
                    // The projectile range is twice AoERange, so bounces can reach past the first
                    // search radius. bladeModel is null until LoadResources has run.
                    bullet.HitSoundName = this.SoundHitName;
                    Caster.ParentLevel.Add(bullet);
				}

                // do physical explosion around caster
                if (Soulcraft.Setup.HdPhysics)
                {
                    // Only applied with HdPhysics enabled. The explosion happens even when no
                    // blade was fired.
                    Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 20);
                }
			}
		}

        /// <summary>
		/// Gets data of the skill to preload
		/// </summary>
		/// <param name="data">Preload data</param>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // The trail and impact names must match those passed to BouncingBladeProjectile in
            // Tick.
            data.AddEffect("BouncingBladeTrail", 2);
            data.AddEffect("BouncingBladeImpact", 5);
            // Must match the mesh name used in LoadResources.
            data.AddMesh("TripleCross");
        }

        /// <summary>
        /// Loads nessesary assets for the skill
        /// </summary>
        public override void LoadResources()
        {
            base.LoadResources();
            // create blade model
            if (bladeModel == null)
            {
                // Created once and reused by every blade this skill fires.
                bladeModel = new Model("TripleCross");
            }
        }

		/// <summary>
		/// Gets a language dependent random name prefix
		/// </summary>
		/// <returns>Returns a random name prefix</returns>
		public override string GetNamePrefix()
		{
			int selection = RandomHelper.RandomInt(1, 5);
			// Every number RandomInt can return needs a matching language key.
			return Language.Get("skill_bouncingblade_prefix" + selection);
		}

		/// <summary>
		/// Gets a language dependent random name suffix
		/// </summary>
		/// <returns>Returns a random name suffix</returns>
		public override string GetNameSuffix()
		{
			int selection = RandomHelper.RandomInt(1, 5);
			// Same rule as the prefix keys.
			return Language.Get("skill_bouncingblade_suffix" + selection);
		}
	}
}
