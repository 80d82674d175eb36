/*
 * Sends a line of fire out from an activation point. Activate lifts the point by the ground effect
 * offset, records the caster's facing, and adds to the level a RectangleExtendingDamageEntity that
 * carries the magical damage. While the skill is active, Tick moves the stored point along that
 * recorded direction at ProjectileSpeed and keeps the effect on it. Deactivate stops the effect's
 * emitters rather than deactivating the effect.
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
using Soulcraft.Entities.Environment.LifeTimeEntities;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class BossLineOfFireSkill : ActiveSkill
    {
        private Vector position;
        private Vector direction;
        private EditorEffect effect;
        private int lastID;
        private float distance;
        
        public BossLineOfFireSkill()
            : this(null)
        {

        }

        public BossLineOfFireSkill(BaseUnit setCaster)
            : base(TrackingType.LineOfFire, "Line of Fire", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            AnimationName = "Conflagration";
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();

            effect = EditorEffect.Activate(EffectName, position);

            if (effect != null)
            {
                effect.Effect.Rotation = -Caster.Orientation;
            }
        }

        public override bool Activate(Vector position, bool direct)
        {
            // Assigned before base.Activate, which receives the same lifted point; ActivateEffect
            // also places the effect at this field.
            this.position = position + SoulcraftLevel.EffectOffsetFromGround;

            if (base.Activate(this.position, direct))
            {                
                // The direction is captured once, so turning the caster later does not change
                // where the point moves.
                direction = Caster.Direction;

                RectangleExtendingDamageEntity rect = new RectangleExtendingDamageEntity(Caster, this.position, new Size(1, 1), new Size(0, ProjectileSpeed), 0.8f, Caster.Orientation, 2.7f, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), 0.25f);
                Caster.ParentLevel.Add(rect);
                
                return true;
            }

            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                // Example: at a ProjectileSpeed of 10 and a 0.05 s frame, the point advances 0.5
                // units.
                float movement = Time.Delta * ProjectileSpeed;
                position += direction * movement;

                if (effect != null)
                {                   
                    effect.Effect.Position = position;
                }
            }
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {                
                if (effect != null)
                {
                    // The effect is kept and only its emitters are stopped, and only after a
                    // successful base deactivation.
                    effect.Effect.StopEmitters();
                }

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
    }
}
