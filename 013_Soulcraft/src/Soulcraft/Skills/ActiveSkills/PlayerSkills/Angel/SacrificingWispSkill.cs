using Soulcraft.Helpers;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Projectiles;
using BralaVan;
using Soulcraft.Level;
using Delta.Rendering.Models;
using Delta.Rendering.Effects;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Delta.Utilities.Helpers;
using Soulcraft.I18n;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
	/// <summary>
	/// Implementation of the Sacrificing Wisp Skill (Angel/Boots)
	/// </summary>
	public class SacrificingWispSkill : ActiveSkill
	{
        /// <summary>
        /// Activated wisp effect
        /// </summary>
        EditorEffect effect;
		/// <summary>
		/// Default scale of the unit
		/// </summary>
		float defaultScale;
		/// <summary>
		/// Time passed since skill activation
		/// </summary>
		float activeTime;

        /// <summary>
		/// Constructor
		/// </summary>
		public SacrificingWispSkill()
            : this(null)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="setCaster">Caster of the spell</param>
		public SacrificingWispSkill(BaseUnit setCaster)
			: base("Sacrificing Wisp", setCaster, EquipmentType.Boots, UnitRace.Angel)
		{
			// set as cast/channeled ability
			this.AnimationName = "";
			this.UIMaterialName = "SkillSacrificingWisp";
		}

		/// <summary>
		/// Updates the skill
		/// </summary>
		public override void Tick()
		{
			// Timing uses activeTime, not Duration alone; the three phases below are picked by how
			// much time has passed and how much is left.
			base.Tick();
			if (IsActive)
			{
				// Reset to 0 on Activate, so each cast starts the shrink phase again.
				activeTime += Time.Delta;
				// shrinking at beginning
				if (activeTime < 0.25f)
				{
					// Shrinks by 4 * Time.Delta of the current scale each frame, so the shrink
					// compounds. At 60 frames per second, 15 frames of (1 - 4/60) leave about 0.36
					// of the start size.
					Caster.Scale -= Caster.Scale * (4f * Time.Delta);
				}
				// growing at the end
				else if (this.Duration - activeTime < 0.25f)
				{
					// Made visible again before growing so the regrowth can be seen in the last
					// 0.25 seconds of Duration.
					Caster.IsVisible = true;
					// Mirrors the shrink step. Deactivate then sets the exact defaultScale, so any
					// drift from frame timing does not last.
					Caster.Scale += Caster.Scale * (4f * Time.Delta);
				}
				// invisible during cast
				else
				{
					Caster.IsVisible = false;
				}
				// update location of the effect
                if (effect != null)
                {
                    // Kept at the same 1.5 height offset used when the effect was created, so it
                    // follows the hidden caster.
                    effect.Effect.Position = Caster.Position + new Vector(0, 0, 1.5f);
                }
                // check for final blast after some time
                if (Time.CheckEvery(0.25f) && activeTime > 1.4f)
                {
                    SoulcraftLevel level = Caster.ParentLevel;
                    EntityDelegate ee = delegate(BaseEntity entity)
                    {
                        // check for valid alive unit
                        if (entity is BaseUnit && entity != Caster && !(entity as BaseUnit).IsDead && (entity as BaseUnit).Team != Caster.Team)
                        {
                            // deactivate ourselves on valid nearby unit
                            Deactivate();
                            return false;
                        }
                        return true;
                    };
                    // The trigger radius is a fixed 1, separate from AoERange, which sets the size
                    // of the damage area.
                    level.ForEachEntity2D(ee, Caster.Position, 1f);
                }
			}
		}

		/// <summary>
		/// Activates the ability
		/// </summary>
		/// <param name="targetPosition">Target position of the ability</param>
		/// <returns>Returns true if ability activation was successfull</returns>
		public override bool Activate(Vector targetPosition)
		{
			// The wisp always centres on the caster. targetPosition is ignored.
			if (base.Activate(Caster.Position))
			{
				// create wisp effect
                this.effect = EditorEffect.Activate(EffectName, Caster.Position + new Vector(0, 0, 1.5f));

                // The zoom lasts as long as the skill.
                SoulcraftLevel.AddZoom(Duration, 3f, 0.5f, 0.5f);

				// make caster invincible
				Caster.Invincible = true;
				Caster.IsSolid = false;
                (Caster as BasePlayer).ShowWeapon = false;
				// Only the X component is stored, and Deactivate restores all three axes from it.
				// This assumes the caster's scale is uniform.
				defaultScale = Caster.Scale.X;
				activeTime = 0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Deactivates the skill after it has been activated prematurely
		/// </summary>
		/// <returns>Returns true of ability was deactivated successfully</returns>
		public override bool Deactivate()
		{
			// Runs both when an enemy sets it off and when the skill ends by other means; the
			// explosion happens in either case.
			if (base.Deactivate())
			{
                if (effect != null)
                {
                    effect.Deactivate();
                }
				// revert caster effects
				Caster.Invincible = false;
				// Undoes each change Activate made to the caster. Keep these two lists in step.
				Caster.IsSolid = true;
				Caster.IsVisible = true;
				Caster.Scale = new Vector(defaultScale,defaultScale,defaultScale);
                (Caster as BasePlayer).ShowWeapon = true;

				// The explosion effect name is fixed here and must match the name preloaded in
				// GetPreloadData.
				EditorEffect.Activate("WispExplosion", Caster.Position + new Vector(0, 0, 1.5f));

                SoulcraftLevel level = Caster.ParentLevel;
                EntityDelegate ee = delegate(BaseEntity entity)
                {
                    // do not hurt the caster
                    if (entity is BaseUnit && entity != Caster)
                    {
                        (entity as BaseUnit).TakeDamage(Caster, new Damage(Level, this.Damage, this, this.ArmorModifiers, DamageType.Magical));
                        // Plays once for each unit hit.
                        Sound.Play(SoundHitName);
                    }
                    return true;
                };
                // The damage radius is AoERange, not the radius of 1 used for the trigger.
                level.ForEachEntity2D(ee, Caster.Position, this.AoERange);

				return true;
			}
			return false;
		}

        /// <summary>
        /// Gets data of the skill to preload
        /// </summary>
        /// <param name="data">Preload data</param>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Must use the same name passed to EditorEffect.Activate in Deactivate.
            data.AddEffect("WispExplosion", 1);
        }

		/// <summary>
		/// Gets a language dependent random name prefix
		/// </summary>
		/// <returns>Returns a random name prefix</returns>
		public override string GetNamePrefix()
		{
			int selection = RandomHelper.RandomInt(1, 5);
			// The random number is appended to the language key; every number RandomInt can return
			// needs a matching entry.
			return Language.Get("skill_sacrificingwhisp_prefix" + selection);
		}

		/// <summary>
		/// Gets a language dependent random name suffix
		/// </summary>
		/// <returns>Returns a random name suffix</returns>
		public override string GetNameSuffix()
		{
			int selection = RandomHelper.RandomInt(1, 5);
			// Same rule as the prefix keys.
			return Language.Get("skill_sacrificingwhisp_suffix" + selection);
		}
	}
}
