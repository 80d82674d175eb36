/*
 * Pushes enemies away from the caster. On activation it damages and knocks back every qualifying
 * unit in range. For as long as the skill stays active, Tick slides nearby units away from the
 * spot where the cast began. ActivateEffect adds the visual effect and a camera zoom. Activate
 * stores blastPosition, which Tick reads on every frame.
 */
using System;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.ArmorSkills
{
    public class BlastSkill : ActiveSkill
    {
        Delta.Utilities.Datatypes.Vector blastPosition;

        public BlastSkill() : this(null)
        {            
        }

        public BlastSkill(BaseUnit setCaster) : base(TrackingType.Blast, "Blast", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {
            AnimationName = "HitGroundMotion";
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
            SoulcraftLevel.AddZoom(Duration * 2, 4, LightShake, 0.6f);
        }

        public override bool Activate(Delta.Utilities.Datatypes.Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {
                // Stored so Tick pushes units away from the caster's position at cast time, even
                // if the caster moves afterwards.
                blastPosition = Caster.Position;
                if (Setup.HdPhysics)
                {
                    // Extra physics push only when the HD physics setting is on; damage and
                    // knockback below run either way.
                    Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 100);
                }
                
                SoulcraftLevel.AddShake(1, 0.5f, 2);
                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null && unit != Caster)
                    {
                        // Deal damage
                        if (unit.Team != Caster.Team)
                        {
                            // Units of another team are hit unless they are neutral and do not
                            // receive friendly fire.
                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                            {
                                unit.TakeDamage(Caster, new Damage(Caster.Level, Damage, this,
                                    ArmorModifiers, DamageType.Magical));
                                SkillHelper.ApplyBigKnockback(Caster, unit, false);
                            }
                        }
                    }
                    return true;
                }, Caster.Position, AoERange);
                return true;
            }
            return false;
        }

        // Move units away
        public override void Tick()
        {
            base.Tick();
            if (IsActive)
            {
                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                   {
                       BaseUnit unit = entity as BaseUnit;
                       // This push has no team check: any unit other than the caster that allows
                       // knockback is moved.
                       if (unit != null && unit != Caster && unit.AllowKnockback)
                       {
                           Delta.Utilities.Datatypes.Vector move = unit.Position - blastPosition;
                           move.Normalize();
                           // Normalized direction times 15 times the frame delta gives 15 units
                           // per second; at a delta of 0.02 a unit moves 0.3 per frame.
                           unit.Position += move * 15 * BralaVan.Time.Delta;
                       }
                       return true;
                   }, Caster.Position, AoERange);
            }
        }

        public override string GetNamePrefix()
        {
            // The roll is appended to the key, so a roll of 3 looks up skill_blast_prefix3;
            // GetNameSuffix builds its key the same way.
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_blast_prefix" + roll);
        }

        public override string GetNameSuffix()
        {
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_blast_suffix" + roll);
        }
    }
}
