/*
 * A forward-moving strike skill for the Angel race. Activate records the caster's position and
 * facing, clears the hit list and spawns the rotated effect. Each Tick then pushes a damage point
 * along that facing. At quarter-Duration intervals it damages units near the point, each at most
 * once per activation. The fields set in Activate are what Tick reads, so a successful Activate
 * must come first.
 */
using System.Collections.Generic;
using Delta.PhysicsEngine;
using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Cameras;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Effects;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.InputSystem;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Engine;
using Soulcraft.Effects;
using Soulcraft.Level;
using Soulcraft.I18n;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    public class FireStrikeSkill : ActiveSkill
    {
        /// <summary>
        /// Damage point; it starts at the caster and moves forward each Tick while the skill is
        /// active.
        /// </summary>
        private Vector dmgPosition;
        /// <summary>
        /// Caster facing captured at activation, so turning afterwards does not bend the strike's
        /// path.
        /// </summary>
        private Vector direction;
        /// <summary>
        /// Units already hit in the current activation; it is cleared in Activate so every
        /// activation can hit them again.
        /// </summary>
        private List<BaseUnit> unitList;

        public FireStrikeSkill() : this(null) {}
        public FireStrikeSkill(BaseUnit setCaster) : base("Sonic Strike", setCaster, EquipmentType.Weapon, UnitRace.Angel)
        {
            MaxAnimations = 2;
            AnimationName = "SwordAttack";
            UIMaterialName = "SkillFireStrike";
            unitList = new List<BaseUnit>();
        }

        public override bool Activate(Vector position)
        {
            // State is reset only when the base activation succeeds; otherwise the previous hit
            // list and position stay as they were and false is returned.
            if (base.Activate(Caster.Position))
            {
                unitList.Clear();
                dmgPosition = Caster.Position;

                // The effect is raised one unit along Z above the caster.
                EditorEffect effect = EditorEffect.Activate(EffectName, Caster.Position + Vector.UnitZ);

                direction = Caster.Direction;

                // if high-def physics add cool explosion                
                if (Setup.HdPhysics)
                    Physics.ApplyExplosion(Caster.Position, 20f);

                // sync to unit orientation
                if (effect != null)
                    effect.Effect.Rotation = -Caster.Orientation;

                return true;
            }

            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {                
                // Movement is linear: with ProjectileSpeed 10 and a 0.02 s frame, the point
                // advances 0.2 units along direction.
                dmgPosition += direction * Time.Delta * ProjectileSpeed;

                // Hits are sampled at intervals rather than every frame: with Duration 2 the check
                // runs every 0.5, and only units within 1.5 of the point at that moment are hit.
                if (Time.CheckEvery(Duration * 0.25f))
                {
                    // The lambda sets this flag, so one hit sound plays per check no matter how
                    // many units were struck.
                    bool playHitSound = false;

                    Caster.ParentLevel.ForEachEntity2D((entity) =>
                    {
                        BaseUnit other = entity as BaseUnit;
                        if (other != null)
                        {
                            // damage every other unit in range once per activation
                            if (other != Caster && !unitList.Contains(other))
                            {
                                other.TakeDamage(Caster, new Damage(Level, Damage, this, ArmorModifiers, DamageType.Physical));
                                unitList.Add(other);

                                playHitSound = true;
                            }
                        }
                        return true;
                    }, dmgPosition, 1.5f);

                    // An empty SoundHitName turns the hit sound off.
                    if (playHitSound && SoundHitName != "")
                        Sound.Play(SoundHitName);
                }
            }
        }

        public override string GetNamePrefix()
        {
            // A random number picks one of the numbered localisation keys, so repeated calls can
            // return different prefixes.
            int i = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_firestrike_prefix" + i.ToString());
        }
        public override string GetNameSuffix()
        {
            int i = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_firestrike_suffix" + i.ToString());
        }

        public class Tests
        {
            public static void FireStrikeEffectTest()
            {
                Screen.BackgroundColor = Color.Black;

                new LookAtCamera(new Vector(-5f, -5f, 5f), Vector.Zero);

                Application.Start(() =>
                {
                    Grid.Draw();

                    if (Input.Keyboard.SpaceReleased)
                    {
                        // Each Space release spawns the effect at the origin with a random Z
                        // rotation between 0 and 360, so it can be viewed at varied angles.
                        EditorEffect effect = EditorEffect.Activate("SupersonicStrike", Vector.Zero);
                        if (effect != null)
                            effect.Effect.Rotation = new Vector(0f, 0f, RandomHelper.RandomFloat(0f, 360f));
                    }
                });
            }
        }
    }
}
