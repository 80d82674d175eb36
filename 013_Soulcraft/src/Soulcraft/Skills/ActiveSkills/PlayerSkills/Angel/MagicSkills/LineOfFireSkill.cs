/*
 * Sweeps a line of fire forward from the cast point. Activate stores the point lifted by the
 * ground offset and records the caster's direction. It then adds a RectangleExtendingDamageEntity
 * to the level, and that entity does the damage on its own. ActivateEffect spawns the visual fire
 * at the stored point. While the skill is active, Tick moves that point and the effect along the
 * recorded direction at ProjectileSpeed. Deactivate stops the effect's emitters.
 */
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using BralaVan;
using Delta.PhysicsEngine;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills
{
    /// <summary>
    ///  Line of Fire: The caster summons an extending area of fire that damages enemies.
    ///  </summary>
    public class LineOfFireSkill : ActiveSkill
    {
        #region Variables

        /// <summary>
        /// Current front of the visual fire. Activate sets it and Tick advances it.
        /// </summary>
        private Vector position = Vector.Zero;
        /// <summary>
        /// Captured once at cast time, so turning the caster afterwards does not bend the line.
        /// </summary>
        private Vector direction;
        private Soulcraft.Effects.EditorEffect effect = null;
        private int lastID = 0;
        private float distance = 0;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Allows the editor to perform any initialization it needs to before starting to run.
        /// </summary>
        public LineOfFireSkill()
            : this(null)
        {
        }

        public LineOfFireSkill(BaseUnit setCaster)
            : base(TrackingType.LineOfFire, "Line of Fire", setCaster,
            EquipmentType.Amulet, UnitRace.Angel)
        {
            AnimationName = "Conflagration";
        }

        #endregion Constructors

        #region Activate & Deactivate

        public override void ActivateEffect()
        {
            base.ActivateEffect();

            // The fire effect starts at the stored position, which Activate sets before
            // base.Activate runs.
            effect = Soulcraft.Effects.EditorEffect.Activate(EffectName, position);

            // The effect is rotated by the negated orientation of the caster, to align with the
            // line.
            if (effect != null)
                effect.Effect.Rotation = -Caster.Orientation;

            if (Setup.HdPhysics)
                Physics.ApplyExplosion(position, 20f);

            SoulcraftLevel.AddShake(0.5f, LightShake, 2f);
        }

        public override bool Activate(Vector position, bool direct)
        {
            // The ground offset is added once here. Both base.Activate and the damage entity
            // receive the lifted point.
            this.position = position + SoulcraftLevel.EffectOffsetFromGround;

            if (base.Activate(this.position, direct))
            {
                direction = Caster.Direction;

                // The damage area starts as a 1 by 1 rectangle with a growth size of (0,
                // ProjectileSpeed). It is oriented like the caster and deals magical damage scaled
                // by the caster's level.
                RectangleExtendingDamageEntity damage = new RectangleExtendingDamageEntity(
                    Caster, this.position, new Size(1, 1), new Size(0, ProjectileSpeed), 0.8f,
                    Caster.Orientation, 2.7f, new Soulcraft.Engine.Damage(Caster.Level,
                    Damage, this, ArmorModifiers, DamageType.Magical), 0.25f);
                Caster.ParentLevel.Add(damage);

                return true;
            }

            return false;
        }

        #endregion Activate & Deactivate

        #region Tick

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                // The travel distance is the frame time scaled by speed. For example, a speed of
                // 10 and a 0.016 s frame move the fire 0.16 units.
                float elapsedTime = Time.Delta * ProjectileSpeed;
                this.position += this.direction * elapsedTime;

                if (effect != null)
                    effect.Effect.Position = this.position;
            }
        }

        #endregion Tick

        #region Deactivate

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                // The emitters are stopped but the effect object is kept.
                if (effect != null)
                    effect.Effect.StopEmitters();

                return true;
            }

            return false;
        }

        #endregion Deactivate

        #region Name

        public override string GetNamePrefix()
        {
            // The key is the fixed prefix plus the drawn number, for example
            // skill_lineoffire_prefix4.
            int random = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_lineoffire_prefix" + random);
        }

        public override string GetNameSuffix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_lineoffire_suffix" + random);
        }

        #endregion Name

    }
}
