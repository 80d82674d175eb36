/*
 * Keeps a damaging fire aura around its caster. Activate spawns the effect at the caster's
 * position lifted by the ground offset, and Tick keeps it there while the skill is active. Every
 * 0.25 s, Tick deals the full Damage value as magical damage to each unit of another team within
 * AoERange, with neutral units included only when they receive friendly fire. Deactivate ends the
 * effect before the base deactivation.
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

namespace Soulcraft.Skills.ActiveSkills.EnemySkills
{
    public class FireAuraSkill : ActiveSkill
    {
        private EditorEffect effect;
        
        public FireAuraSkill()
            : this(null)
        {

        }

        public FireAuraSkill(BaseUnit setCaster)
            : base(TrackingType.FireAura, "Fire Aura", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            HideChargeMaterial = true;            
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                // Uses the effect created by a successful Activate.
                effect.Effect.Position = Caster.Position + SoulcraftLevel.EffectOffsetFromGround;

                float tickRate = 0.25f;

                if (Time.CheckEvery(tickRate))
                {
                    // Damage is not scaled by the tick rate, so Damage 10 gives 10 per tick and 40
                    // per second to a unit that stays in range.
                    Damage dmg = new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical);
                    Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                    {
                        BaseUnit unit = entity as BaseUnit;

                        if (unit != null && unit != Caster && unit.Team != Caster.Team)
                        {
                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                            {
                                unit.TakeDamage(Caster, dmg, true);
                            }
                        }

                        return true;
                    }, Caster.Position, AoERange);
                }
            }
        }

        /// <summary>
        /// Only forwards to the base, so nothing extra is preloaded for the aura.
        /// </summary>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
        }

        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(targetPosition, direct))
            {
                effect = EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
                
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
        }

        public override bool Deactivate()
        {
            // The effect is ended even when the base deactivation then returns false.
            if (effect != null)
            {
                effect.Deactivate();
            }
                      
            return base.Deactivate();
        }
    }
}
