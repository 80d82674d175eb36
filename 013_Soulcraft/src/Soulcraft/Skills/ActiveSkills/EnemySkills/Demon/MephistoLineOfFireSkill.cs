/*
 * An enemy skill that sends a moving point and its visual effect along the caster's facing,
 * dropping a short-lived damage zone at each whole unit of travel. Activate fixes the start point,
 * the direction and the effect, and resets the travel counters. Tick then moves the point each
 * frame while the skill is active. Deactivate stops the effect's emitters.
 */
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class MephistoLineOfFireSkill : ActiveSkill
    {
        /// <summary>
        /// The current point of the line, raised by the level's ground offset at activation and
        /// then moved forward by Tick.
        /// </summary>
        private Vector position;
        private Vector direction;
        private EditorEffect effect;
        /// <summary>
        /// The whole-unit distance at which the last damage zone was dropped. It is compared with
        /// distance to decide when the next zone is due.
        /// </summary>
        private int lastID;
        /// <summary>
        /// Travel since Activate. Tick adds each frame's step only after the zone check, so the
        /// check sees the distance reached before this frame's step.
        /// </summary>
        private float distance;

        public MephistoLineOfFireSkill()
            : this(null)
        {
        }

        public MephistoLineOfFireSkill(BaseUnit setCaster)
            : base(TrackingType.MephistoLineOfFire, "Demonic Line of Fire", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            AnimationName = "Volcano";
        }

        public override bool Activate(Vector position, bool direct)

        {
            if (base.Activate(position, direct))
            {
                this.position = position + SoulcraftLevel.EffectOffsetFromGround;

                // The direction is read once, so the line keeps going straight if the caster turns
                // during the cast.
                direction = Caster.Direction;

                effect = EditorEffect.Activate(EffectName, this.position);
                if (effect != null)
                {
                    effect.Effect.Rotation = -Caster.Orientation;
                }

                // Both counters are reset so a new cast counts its zones from zero again.
                distance = 0;
                lastID = 0;

                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                // This is the step for this frame. For example, speed 5 and a delta of 0.1 move
                // the point 0.5 units.
                var distanceDelta = Time.Delta*ProjectileSpeed;
                position += direction*distanceDelta;

                if (effect != null)
                {
                    effect.Effect.Position = position;
                }

                // True when the whole-unit part of distance is at least one above lastID, e.g.
                // distance 1.3 with lastID 0 spawns a zone and sets lastID to 1; a frame covering
                // more than one unit skips zones.
                if ((int) distance - lastID - 1 >= 0)
                {
                    // Each zone carries magical damage built from the caster's level, this skill's
                    // Damage and its ArmorModifiers.
                    var newEntity = new DamageEntity(Caster, position, 2, new Damage(Caster.Level, Damage, this,
                        ArmorModifiers, DamageType.Magical), 0.7f, 0.25f);

                    newEntity.SoundHitEffectName = SoundHitName;

                    Caster.ParentLevel.Add(newEntity);

                    lastID = (int) distance;
                }

                distance += distanceDelta;
            }
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                if (effect != null)
                {
                    // Only the emitters are stopped here. The effect reference is kept as it is.
                    effect.Effect.StopEmitters();
                }

                return true;
            }
            else
            {
                return false;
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
