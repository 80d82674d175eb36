/*
 * Throws a toxic vial toward the point given at activation, which Activate stores. When the
 * inherited executeCast flag is set, Tick clears it and adds one ToxicVialProjectile to the
 * caster's level. The vial is sent along the caster's facing with the caster-to-target length,
 * magical damage, AoERange, Duration, the effect name and the hit and active sound names.
 * LoadResources builds the vial model once, preloading lists the trail effect and vial mesh, and
 * the charge material is hidden.
 */
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using BralaVan;
using Soulcraft.Entities.Projectiles;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills
{
    public class ToxicPoolSkill : ActiveSkill
    {        
        private Vector targetPosition;
        private Model vialModel;

        public ToxicPoolSkill()
            : this(null)
        {
        
        }

        public ToxicPoolSkill(BaseUnit setCaster)
            : base(TrackingType.ToxicPool, "Toxic Pool", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "ThrowBottle";
            HideChargeMaterial = true;            
        }
        
        public override void Tick()
        {
            base.Tick();

            if (executeCast)
            {
                // Clearing the flag first means one vial per cast.
                executeCast = false;

                // Example: a target 6 units ahead and 8 to the side of the caster gives a length
                // of √(36 + 64) = 10.
                ToxicVialProjectile proj = new ToxicVialProjectile(Caster, Caster.Position, Caster.Direction, ProjectileSpeed, (targetPosition - Caster.Position).Length, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), AoERange,"ToxicTrail", vialModel, Duration, EffectName);
                proj.HitSoundName = SoundHitName;
                proj.ActiveSoundEffectName = SoundActiveName;
                Caster.ParentLevel.Add(proj);                
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            data.AddEffect("ToxicTrail", 1);
            data.AddMesh("ToxicVial");
        }

        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(targetPosition, direct))
            {
                this.targetPosition = targetPosition;                
                return true;
            }

            return false;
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

            // Built only on the first load, and kept for every later projectile.
            if (vialModel == null)
            {
                vialModel = new Model("ToxicVial");
            }
        }
    }
}
