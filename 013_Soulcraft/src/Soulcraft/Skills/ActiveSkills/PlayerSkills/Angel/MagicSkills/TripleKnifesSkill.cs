/*
 * Throws three knives from the caster in a fan. The outer two use the caster's direction turned by
 * the two static Z rotations, and the middle one flies straight. Each ModelProjectile uses the
 * knife mesh loaded by LoadResources and spins as it flies. Each gets the same damage, speed,
 * range and trail. GetPreloadData lists the trail effect and mesh for loading ahead of time.
 */
using Soulcraft.Engine;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using BralaVan;
using Delta.Rendering.Models;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills
{
    /// <summary>
    ///  Triple Knifes: The caster throws three Knifes in a spread towards one direction
    ///  </summary>
    public class TripleKnifesSkill : ActiveSkill
    {
        #region Variables

        /// <summary>
        /// Static matrices shared by all instances. They are built once with -22 and 22 as the
        /// angle passed to CreateRotationZ, and mirror each other for the two outer knives.
        /// </summary>
        private static Matrix Left22Degree = Matrix.CreateRotationZ(-22);
        private static Matrix Right22Degree = Matrix.CreateRotationZ(22);
        /// <summary>
        /// Filled by LoadResources and handed to every knife. Until then the knives are created
        /// with null.
        /// </summary>
        private Model knifeModel = null;

        #endregion Variables

        #region Constructors

        public TripleKnifesSkill()
            : this(null)
        {
        }

        public TripleKnifesSkill(BaseUnit setCaster)
            : base(TrackingType.TripleKnifes, "Triple Knifes", setCaster,
            EquipmentType.Amulet, UnitRace.Angel)
        {
            AnimationName = "LeftHandThrow";
        }

        #endregion Constructors

        #region Activate & Deactivate

        public override bool Activate(Vector position, bool direct)
        {
            // The throw starts at the caster; the position passed in is ignored.
            if (base.Activate(Caster.Position, direct))
            {
                Vector direction = Caster.Direction;
                // The direction is transformed in place, then normalized so the rotated knife
                // keeps the same speed as the straight one.
                Vector.Transform(ref direction, ref Left22Degree, ref direction);
                direction.Normalize();

                // Each knife spawns one unit above the caster with an empty impact effect name. It
                // gets its own Damage object with identical values.
                ModelProjectile knife = new ModelProjectile(Caster, Caster.Position + Vector.UnitZ,
                    direction, ProjectileSpeed, AoERange, new Soulcraft.Engine.Damage(Caster.Level, Damage, this, ArmorModifiers,
                    DamageType.Magical), 0.6f, EffectName, "", knifeModel, false);
                knife.DeactiveTrailEffectOnHit = true;
                knife.Rotate = true;
                // All three knives get the same spin settings, so they look alike in flight.
                knife.RotationAmount = new Vector(-75, 0, 0);
                knife.HitSoundName = SoundHitName;
                Caster.ParentLevel.Add(knife);

                // The middle knife uses Caster.Direction unchanged and needs no normalizing.
                knife = new ModelProjectile(Caster, Caster.Position + Vector.UnitZ,
                    Caster.Direction, ProjectileSpeed, AoERange, new Soulcraft.Engine.Damage(Caster.Level, Damage, this, ArmorModifiers,
                    DamageType.Magical), 0.6f, EffectName, "", knifeModel, false);
                knife.DeactiveTrailEffectOnHit = true;
                knife.Rotate = true;
                knife.RotationAmount = new Vector(-75, 0, 0);
                knife.HitSoundName = SoundHitName;
                Caster.ParentLevel.Add(knife);

                // The direction is reset from the caster, because the variable still holds the
                // left-rotated value.
                direction = Caster.Direction;
                Vector.Transform(ref direction, ref Right22Degree, ref direction);
                direction.Normalize();

                knife = new ModelProjectile(Caster, Caster.Position + Vector.UnitZ,
                    direction, ProjectileSpeed, AoERange, new Soulcraft.Engine.Damage(Caster.Level, Damage, this, ArmorModifiers,
                    DamageType.Magical), 0.6f, EffectName, "", knifeModel, false);
                knife.DeactiveTrailEffectOnHit = true;
                knife.Rotate = true;
                knife.RotationAmount = new Vector(-75, 0, 0);
                knife.HitSoundName = SoundHitName;
                Caster.ParentLevel.Add(knife);

                return true;
            }

            return false;
        }

        #endregion Activate & Deactivate

        #region Name

        public override string GetNamePrefix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            // The key is the fixed prefix plus the drawn number, for example
            // skill_tripleknives_prefix2.
            return Localization.Get("skill_tripleknives_prefix" + random);
        }

        public override string GetNameSuffix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_tripleknives_suffix" + random);
        }

        #endregion Name

        #region Preload & XNA Stuff

        /// <summary>
        /// Gets the preload data.
        /// </summary>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Reserves six instances of the trail effect. A single cast uses three, one per knife.
            data.AddEffect(EffectName, 6);
            data.AddMesh("TripleCross");
        }

        /// <summary>
        /// Loads the knife model if it is not loaded yet.
        /// </summary>
        public override void LoadResources()
        {
            base.LoadResources();

            // The mesh is created only once per skill instance, and later calls keep it.
            if (knifeModel == null)
                knifeModel = new Model("TripleCross");
        }

        #endregion Preload & XNA Stuff
    }
}
