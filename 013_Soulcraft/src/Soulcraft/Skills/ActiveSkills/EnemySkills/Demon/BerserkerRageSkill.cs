/*
 * Runs a rage effect that follows the caster and deals damage in a slice in front of it. Activate
 * always uses the caster's own position, whatever point is passed, and spawns the effect there.
 * While the skill is active, Tick keeps the effect on the caster and turned with it. Every 0.25 s
 * it hits each unit of another team inside AoERange and the ChargeAngle slice; neutral units are
 * hit only when they receive friendly fire. Deactivate ends the effect before the base
 * deactivation.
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
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class BerserkerRageSkill : ActiveSkill
    {
        private EditorEffect rageEffect;
        
        public BerserkerRageSkill()
            : this(null)
        {

        }

        public BerserkerRageSkill(BaseUnit setCaster)
            : base(TrackingType.BerserkerRage, "Berserker Rage", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            AnimationName = "BerserkerRage";
            HideChargeMaterial = true;            
        }

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(Caster.Position, direct))
            {
                rageEffect = EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
               
                return true;
            }

            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                if (rageEffect != null)
                {
                    rageEffect.Effect.Rotation = new Vector(0.0f, 0.0f, -AngleHelper.AngleFromDirection(Caster.Direction));
                    rageEffect.Effect.Position = Caster.Position + SoulcraftLevel.EffectOffsetFromGround;
                }

                float tickRate = 0.25f;

                if (Time.CheckEvery(tickRate))
                {
                    bool playHitSound = false;

                    // Damage is scaled by the tick rate so that the per-second total equals
                    // Damage: with Damage 40, each tick deals 10 and four ticks a second deal 40.
                    Damage dmg = new Damage(Caster.Level, Damage * tickRate, this, ArmorModifiers, DamageType.Physical);
                    Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                    {
                        BaseUnit unit = entity as BaseUnit;

                        // The 2D query limits targets to AoERange, and the slice test then keeps
                        // only those within ChargeAngle of the caster's facing.
                        if (unit != null && unit != Caster)
                        {
                            if (Caster.Team != unit.Team)
                            {
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                {
                                    if (CollisionHelper.InsideUnlimitedSlice(Caster.Position, Caster.Direction, ChargeAngle, unit.Position))
                                    {
                                        unit.TakeDamage(Caster, dmg, true);
                                        playHitSound = true;
                                    }
                                }
                            }
                        }

                        return true;
                    }, Caster.Position, AoERange);

                    // The hit sound plays once per tick however many units were hit, and not at
                    // all when nothing was hit.
                    if (playHitSound)
                    {
                        Sound.Play(SoundHitName);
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

        public override bool Deactivate()
        {
            // The effect is stopped even if the base deactivation then returns false.
            if (rageEffect != null)
            {
                rageEffect.Deactivate();
            }

            return base.Deactivate();
        }
    }
}
