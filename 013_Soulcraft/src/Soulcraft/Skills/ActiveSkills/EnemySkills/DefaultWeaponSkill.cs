/*
 * Turns a unit's basic attack into a skill. Cooldown, range, duration, sounds and effect are
 * copied from the caster's unit at construction and again in LoadResources, before the base load
 * runs. Activate locks onto the unit's current target only if that target lies within AoERange of
 * the activation point, and arms a damage delay taken from the caster. While the skill is active,
 * Tick counts that delay down. Once it drops below zero, Tick deals one physical hit, plays the
 * hit sound and effect, and clears the target so that the hit lands once per activation.
 */
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using BralaVan;
using Delta.Rendering.Cameras;
using Soulcraft.Skills;
using Delta.Utilities.Xml;
using Soulcraft.Helpers;
using Delta.Rendering;
using Soulcraft.Effects;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills
{
    public class DefaultWeaponSkill : ActiveSkill
    {        
        private BaseUnit targetUnit;

        public DefaultWeaponSkill()
            : this(null)
        {
            
        }

        public DefaultWeaponSkill(ICaster setCaster)
            : base(TrackingType.Default, "Default Skill", setCaster, EquipmentType.Weapon,UnitRace.None)
        {
            AnimationDuration = 1.0f;

            // Both Caster and its Unit are checked because the parameterless constructor passes a
            // null caster.
            if (Caster != null && Caster.Unit != null)
            {
                Cooldown = Caster.Unit.AttackSpeed;
                AoERange = Caster.Unit.AttackRange;                
                Duration = Caster.Unit.AttackSpeed;
                SoundActivateName = Caster.Unit.AttackSoundName;
                SoundHitName = Caster.Unit.HitSoundName;
                EffectName = Caster.Unit.AttackEffectName;
            }

            AnimationName = "Attack";                                    
            
            HideChargeMaterial = true;            
        }

        public float AttackAnimationDamageDelay
        {
            get;
            private set;
        }
        
        public override void LoadResources()
        {
            if (Caster != null && Caster.Unit != null)
            {
                Cooldown = Caster.Unit.AttackSpeed;
                AoERange = Caster.Unit.AttackRange;                
                Duration = Caster.Unit.AttackSpeed;
                SoundActivateName = Caster.Unit.AttackSoundName;
                SoundHitName = Caster.Unit.HitSoundName;
                EffectName = Caster.Unit.AttackEffectName;
            }

            // The unit's stats are copied before the base load runs, and AnimationDuration is then
            // set from whatever Duration holds after that load.
            base.LoadResources();

            AnimationName = "Attack";
            
            HideChargeMaterial = true;            
            AnimationDuration = Duration;
        }

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {                
                // Cleared first so that a target kept from an earlier activation is not hit when
                // the current target is out of range.
                targetUnit = null;

                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    if (entity == Caster.Unit.TargetUnit)
                    {
                        targetUnit = Caster.Unit.TargetUnit;
                        // Returning false ends the scan as soon as the target is found.
                        return false;
                    }

                    return true;
                }, position, AoERange);

                AttackAnimationDamageDelay = Caster.AttackAnimationDamageDelay;
            
                return true;
            }

            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                // Example: a delay of 0.4 with 0.1 s frames reaches about 0.0 after four frames
                // and goes below zero on about the fifth, when the hit lands.
                AttackAnimationDamageDelay -= Time.Delta;

                if (AttackAnimationDamageDelay < 0.0f)
                {
                    if (targetUnit != null)
                    {
                        targetUnit.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Physical), true);
                        
                        if (SoundHitName != "")
                        {
                            Sound.Play(SoundHitName);
                        }

                        if (EffectName != "")
                        {
                            EditorEffect fx = EditorEffect.Activate(EffectName, targetUnit.Position + Vector.UnitZ);
                            fx.Effect.Rotation = new Vector(0.0f, 0.0f, -AngleHelper.AngleFromDirection(targetUnit.Position - Caster.Position));
                        }

                        // Clearing the target keeps later frames of the same activation from
                        // hitting again.
                        targetUnit = null;
                    }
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
    }
}
