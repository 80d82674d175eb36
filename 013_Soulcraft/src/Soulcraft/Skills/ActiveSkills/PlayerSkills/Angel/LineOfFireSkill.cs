/*
 * An Angel skill that, on activation, spawns a damage entity at the target point and starts an
 * effect that travels along the caster's facing at ProjectileSpeed. Activate stores the position
 * and direction, starts the effect, adds the damage entity to the caster's level, and triggers
 * physics and a screen shake. Tick then moves the stored position each frame and keeps the effect
 * on it, and Deactivate stops the effect's emitters. Localized name parts are picked at random.
 */
using System;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using BralaVan;
using Delta.Rendering;
using Delta.InputSystem;
using Delta.Utilities.Helpers;
using Delta.ContentSystem.Graphics;
using Delta.Multimedia;
using Delta.PhysicsEngine;
using Delta.Rendering.Basics;

using Soulcraft.Engine;
using Soulcraft.I18n;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Effects;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    public class LineOfFireSkill : ActiveSkill
    {
        #region Construction
        /// <summary>
        /// This is needed for savegamed reconstruction.
        /// </summary>
        public LineOfFireSkill()
            : this(null)
        {
        }
        public LineOfFireSkill(BaseUnit setCaster)
            : base("Line of Fire", setCaster, EquipmentType.Amulet, UnitRace.Angel)
        {
            AnimationName = "LineOfFire";
            UIMaterialName = "SkillLineOfFire";
        }
        #endregion Construction


        #region Fields & Properties
        Vector position;
        Vector direction;
        EditorEffect effect;

        int lastID;
        float distance;
        #endregion Fields & Properties


        #region Methods
        public override bool Activate(Vector position)
        {
            if (base.Activate(position))
            {
                // The effect position is lifted by EffectOffsetFromGround; the physics explosion
                // below still uses the unlifted argument.
                this.position = position + SoulcraftLevel.EffectOffsetFromGround;
                // Direction is read only here, so Tick moves along the facing at activation time
                // instead of reading Caster.Direction each frame.
                direction = Caster.Direction;

                effect = EditorEffect.Activate(EffectName, this.position);
                if (effect != null)
                    effect.Effect.Rotation = -Caster.Orientation;

                // After Add, the entity belongs to the caster's level and the skill keeps no
                // reference to it, so Tick and Deactivate act only on the effect.
                RectangleExtendingDamageEntity e = new RectangleExtendingDamageEntity(Caster, this.position,
                    new Size(1, 1), new Size(0.0f, ProjectileSpeed), 0.8f, Caster.Orientation, 2.7f,
                    new Damage(Level, Damage, this, ArmorModifiers, DamageType.Magical), 0.25f);
                Caster.ParentLevel.Add(e);

                if (Setup.HdPhysics)
                {
                    Physics.ApplyExplosion(position, 20.0f);
                }
                SoulcraftLevel.AddShake(0.5f, LightShake, 2.0f);

                return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                // This is the distance moved per frame: with ProjectileSpeed 10 and Time.Delta
                // 0.02, the effect moves 0.2 units along direction.
                float v = Time.Delta * ProjectileSpeed;

                position += direction * v;

                // effect stays null when EditorEffect.Activate returns null, so each use of it is
                // checked first.
                if (effect != null)
                    effect.Effect.Position = position;
            }
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                if (effect != null)
                    effect.Effect.StopEmitters();

                return true;
            }
            return false;
        }
        #endregion Methods


        #region Prefix & Suffix
        public override String GetNamePrefix()
        {
            // The key is "skill_lineoffire_prefix" followed by the number returned by
            // RandomHelper.RandomInt(1, 5).
            int i = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_lineoffire_prefix" + i);
        }
        public override String GetNameSuffix()
        {
            int i = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_lineoffire_suffix" + i);
        }
        #endregion Prefix & Suffix
    }
}
