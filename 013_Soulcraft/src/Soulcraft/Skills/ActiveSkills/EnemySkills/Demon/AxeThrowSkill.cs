/*
 * Throws a spinning axe model as a projectile. Tick waits for the inherited executeCast flag and
 * clears it so that each cast throws once. It then adds to the caster's level a ModelProjectile
 * that starts at the caster, moves along its facing at ProjectileSpeed and carries physical
 * damage. LoadResources creates the axe model once and GetPreloadData registers its mesh, so
 * resources must be loaded before a cast for the projectile to get a model.
 */
using BralaVan;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using static Soulcraft.Entities.Units.Enemies.Boss;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Skills;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class AxeThrowSkill : ActiveSkill
    {
        private Model axeModel;

        public AxeThrowSkill()
            : this(null)
        {

        }

        public AxeThrowSkill(BaseUnit setCaster)
            : base(TrackingType.AxeThrow, "AxeThrow", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "Attack";            
            SoundActivateName = "wpn_emit_grunt_melee";
            SoundHitName = "hit_crate";
            HideChargeMaterial = true;            
        }

        public override void Tick()
        {
            base.Tick();

            if (executeCast)
            {
                executeCast = false;

                if (Caster.ParentLevel != null)
                {
                    // AoERange and the fixed 0.5 are passed straight to the projectile, and both
                    // name arguments are left empty.
                    ModelProjectile mod = new ModelProjectile(Caster, Caster.Position, Caster.Direction, ProjectileSpeed, AoERange, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Physical), 0.5f, "", "", axeModel, false);
                    mod.Rotate = true;
                    // The axe spins, is offset by -90 on the X rotation, is scaled 3.5 times on
                    // each axis and gets zero shake strength.
                    mod.RotationAmount = new Vector(-90.0f, 0.0f, 0.0f);
                    mod.DeactiveTrailEffectOnHit = true;                    
                    mod.Scale = new Vector(3.5f, 3.5f, 3.5f);
                    mod.HitSoundName = SoundHitName;
                    mod.ShakeStrength = 0.0f;

                    Caster.ParentLevel.Add(mod);
                }
            }
        }

        public override string GetNamePrefix()
        {
            return "";
        }

        public override string GetNameSuffix()
        {
            return "";
        }

        public override void LoadResources()
        {
            base.LoadResources();

            // Created only once, so repeated loads reuse the same model.
            if (axeModel == null)
            {
                axeModel = new Model("ThrowingAxe");
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddMesh("ThrowingAxe");
        }
    }
}
