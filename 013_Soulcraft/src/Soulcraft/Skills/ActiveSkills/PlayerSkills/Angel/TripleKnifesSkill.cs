/*
 * Fires three knife projectiles in a fan from the caster when the skill activates, and supplies
 * random localized name parts and the assets to preload. LoadResources creates the one knife model
 * that Activate passes to every projectile, so it has to run before activation or the knives get a
 * null model; GetPreloadData registers the same mesh and the knives' effect.
 */
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Equipment;
using Soulcraft.I18n;
using Soulcraft.UI.Buttons;
using Delta.ContentSystem;
using Delta.Utilities.Testing;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    public class TripleKnifesSkill : ActiveSkill
    {
        /*
         * Variables
         */
        private Model knifeModel;


        /*
         * Constructors
         */
        public TripleKnifesSkill()
            : this(null)
        {
        }


        /// <summary>
        /// The parameterless constructor passes a null caster here, so Caster must be set before
        /// Activate, which reads it throughout.
        /// </summary>
        public TripleKnifesSkill(BaseUnit setCaster)
            : base("Triple Knifes", setCaster, EquipmentType.Amulet, UnitRace.Angel)
        {
            AnimationName = "TripleKnife";

            UIMaterialName = "SkillTrippleKnifes";
        }


        /*
         * Methods
         */
        public override bool Activate(Vector position)
        {
            // The target position argument is ignored; the knives always start from the caster and
            // follow its facing.
            if (base.Activate(Caster.Position))
            {
                // The two Caster.Position terms cancel, leaving Direction minus half of Right;
                // with Direction (0,1,0) and Right (1,0,0) this is (-0.5,1,0), which normalizes to
                // about (-0.447,0.894,0), roughly 27 degrees to the left.
                Vector direction1 = Caster.Position + Caster.Direction - Caster.Right * 0.5f - Caster.Position;
                direction1.Normalize();
                // The mirror of direction1, tilted the same amount to the right.
                Vector direction3 = Caster.Position + Caster.Direction + Caster.Right * 0.5f - Caster.Position;
                direction3.Normalize();
                // All three knives spawn one unit above the caster and differ only in direction,
                // so the middle one flies straight ahead.
                ModelProjectile knifeOne =
                    new ModelProjectile(
                        Caster, Caster.Position + Vector.UnitZ, direction1, ProjectileSpeed, AoERange,
                        new Damage(Level, Damage, this, ArmorModifiers, DamageType.Magical), 0.6f, EffectName, "", knifeModel, false);
                knifeOne.DeactiveTrailEffectOnHit = true;
                knifeOne.Rotate = true;
                knifeOne.RotationAmount = new Vector(-75, 0, 0);
                knifeOne.HitSoundName = SoundHitName;
                Caster.ParentLevel.Add(knifeOne);

                ModelProjectile knifeTwo =
                new ModelProjectile(
                    Caster, Caster.Position + Vector.UnitZ, Caster.Direction, ProjectileSpeed, AoERange,
                    new Damage(Level, Damage, this, ArmorModifiers, DamageType.Magical), 0.6f, EffectName, "", knifeModel, false);
                knifeTwo.DeactiveTrailEffectOnHit = true;
                knifeTwo.Rotate = true;
                knifeTwo.RotationAmount = new Vector(-75, 0, 0);
                knifeTwo.HitSoundName = SoundHitName;
                Caster.ParentLevel.Add(knifeTwo);

                ModelProjectile knifeThree =
                   new ModelProjectile(
                       Caster, Caster.Position + Vector.UnitZ, direction3, ProjectileSpeed, AoERange,
                       new Damage(Level, Damage, this, ArmorModifiers, DamageType.Magical), 0.6f, EffectName, "", knifeModel, false);
                knifeThree.DeactiveTrailEffectOnHit = true;
                knifeThree.Rotate = true;
                knifeThree.RotationAmount = new Vector(-75, 0, 0);
                knifeThree.HitSoundName = SoundHitName;
                Caster.ParentLevel.Add(knifeThree);

                return true;
            }
            return false;
        }


        public override string GetNamePrefix()
        {
            // Picks a random numbered language key, so repeated calls can give different prefixes.
            int selected = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_tripleknives_prefix" + selected);
        }


        public override string GetNameSuffix()
        {
            int selected = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_tripleknives_suffix" + selected);
        }


        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // The count 3 matches the three projectiles created per activation, each carrying
            // EffectName.
            data.AddEffect(EffectName, 3);
            data.AddMesh("TripleCross");
        }

        public override void LoadResources()
        {
            base.LoadResources();

            // The null check means repeated calls reuse the first model instead of creating a new
            // one.
            if(knifeModel == null)
                knifeModel = new Model("TripleCross");

        }

    }
}
