/*
 * Hits every qualifying enemy within AoERange of the target position at once. Activate walks the
 * level's entities around that point and applies magical damage and a small knockback to each one.
 * It plays the hit sound a single time if anything was hit, then spawns the effect at the
 * position.
 */
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using BralaVan;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills
{
    /// <summary>
    ///  Rapture: The caster damages all enemies around the target position.
    ///  </summary>
    public class RaptureSkill : ActiveSkill
    {
        #region Constructors

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// </summary>
        public RaptureSkill()
            : this(null)
        {
        }

        public RaptureSkill(BaseUnit setCaster)
            : base(TrackingType.Rapture, "Rapture", setCaster,
            EquipmentType.Amulet, UnitRace.Angel)
        {
            AnimationName = "LeftHandGesture";
        }

        #endregion Constructors

        public override void LoadResources()
        {
            base.LoadResources();
        }
        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {

                // Collected across the whole loop, so the sound plays at most once per cast no
                // matter how many units are hit.
                bool playHitSound = false;

                // The delegate returns true for every entity, so none of them stops the walk
                // early.
                Caster.ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
                {
                    // Candidates must be living units other than the caster and on a different
                    // team. Units on the Player team count only if RecieveFriendlyFire is set. For
                    // example, a Player-team unit hit by a caster of another team is skipped
                    // unless that flag is true.
                    if (entity is BaseUnit unit && unit != Caster && unit.IsDead == false &&
                    unit.Team != Caster.Team && (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Player))
                    {
                        unit.TakeDamage(Caster, new Soulcraft.Engine.Damage(Caster.Level, Damage, this, ArmorModifiers,
                            DamageType.Magical), true);
                        // The knockback is passed Vector.Zero as its point, not the cast position.
                        SkillHelper.ApplySmallKnockback(Caster, unit, false, true, Vector.Zero);
                        playHitSound = true;
                    }
                    return true;
                }, position, AoERange);

                // Nothing plays when no unit was hit or when no hit sound is configured.
                if (playHitSound && SoundHitName != "")
                    Sound.Play(SoundHitName);

                // The effect is spawned even when no unit was hit, as long as an effect name is
                // set.
                if (!string.IsNullOrEmpty(EffectName))
                    Soulcraft.Effects.EditorEffect.Activate(EffectName, position + SoulcraftLevel.EffectOffsetFromGround);

                return true;
            }

            return false;
        }

        #region Name

        public override string GetNamePrefix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            // The key is the fixed prefix plus the drawn number, for example
            // skill_rapture_prefix1.
            return Localization.Get("skill_rapture_prefix" + random);
        }

        public override string GetNameSuffix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_rapture_suffix" + random);
        }

        #endregion Name
    }
}
