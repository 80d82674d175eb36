/*
 * Throws a toxic vial toward a chosen point. Activate records the target point. When the inherited
 * executeCast flag is set, Tick clears it and adds one ToxicVialProjectile that is sent along the
 * caster's facing. The projectile receives the caster-to-target length, magical damage, AoERange,
 * Duration and the effect name. The vial model is made once in LoadResources, and preloading
 * registers the trail effect and the vial mesh.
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
    public class ToxicPoolBossSkill : ActiveSkill
    {        
        private Vector targetPosition;
        private Model vialModel;

        public ToxicPoolBossSkill()
            : this(null)
        {
        
        }

        public ToxicPoolBossSkill(BaseUnit setCaster)
            : base(TrackingType.ToxicPoolBoss, "Toxic Pool", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "ThrowBottle";            
        }

        public override void Tick()
        {
            base.Tick();

            // Cleared at once so that each cast throws only one vial.
            if (executeCast)
            {
                executeCast = false;

                // Example: a caster at (0, 0, 0) and a target at (3, 4, 0) give a length of 5.
                ToxicVialProjectile proj = new ToxicVialProjectile(Caster, Caster.Position, Caster.Direction, ProjectileSpeed, (targetPosition - Caster.Position).Length, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), AoERange, "ToxicTrail", vialModel, Duration, EffectName);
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

            // Created once and reused by later loads.
            if (vialModel == null)
            {
                vialModel = new Model("ToxicVial");
            }
        }
    }
}
