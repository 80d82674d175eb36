/*
 * A targeted throw skill. Activate keeps the current target or selects a new enemy, then turns the
 * caster toward it. While the skill is active, Tick keeps the caster facing the target and drops
 * the target when it dies. Once executeCast is set, Tick spawns a LanceOfSanctuaryProjectile along
 * the caster's direction. A target is kept between casts when the last active tick was no more
 * than 250 ms earlier, so quick repeated casts stay on the same enemy. SoundHitObstacleName comes
 * from the default values, is saved to XML, and is preloaded. The nested Tests class fires four
 * lances along the axes to check trail rotation.
 */
using System;
using System.Xml;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Engine;
using Soulcraft.Level;
using Soulcraft.Helpers;
using Soulcraft.Controller;
using Soulcraft.Effects;
using BralaVan;
using Delta.Rendering.Cameras;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Soulcraft.Entities;

namespace Soulcraft.Skills.Shapes.Gladiator
{
    public class GladiatorMagicSkill : MagicSkill
    {
        const string SoundHitObstacleNameProperty = "SoundHitObstacleName";
        /// <summary>
        /// Hidden from the property grid, but still saved to and loaded from XML in static mode.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string SoundHitObstacleName { get; protected set; }

        /// <summary>
        /// Kept across activations while it is alive and the casts come within 250 ms of each
        /// other.
        /// </summary>
        BaseUnit target;
        EditorEffect targetEffect;
        /// <summary>
        /// The time of the last Tick that ran while the skill was active with a target. Activate
        /// compares it against the current time.
        /// </summary>
        long lastActiveTickTime;

        public GladiatorMagicSkill() : this(null)
        {
        }

        public GladiatorMagicSkill(BaseUnit setCaster)
            : base(TrackingType.Magic, "GladiatorMagicSkill", setCaster, UnitRace.Angel)
        {
            this.AnimationName = "LeftHandThrow";

            // Defaults to an empty name, so the property is not null when no default object
            // exists.
            this.SoundHitObstacleName = "";
            var instance = GameplayValues.GetDefaultValueObject(this.GetType().Name) as GladiatorMagicSkill;
            if (instance != null) {
                this.SoundHitObstacleName = instance.SoundHitObstacleName;
            }
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();
        }

        public override bool Activate(Vector position, bool direct)
        {
            // This is checked before any enemy selection, so a cast that cannot start does not
            // change the selection.
            if (!this.CanActivate) {
                return false;
            }

            BaseUnit unit = this.Caster as BaseUnit;
            if (unit == null) {
                return false;
            }

            //handle target
            bool findNewUnit = (this.target == null || this.target.IsDead || Time.Milliseconds - this.lastActiveTickTime > 250);
            if (findNewUnit) {
                // The cast makes a BasePlayer call the AutoEnemySelection visible on BasePlayer.
                if (unit is BasePlayer) {
                    (unit as BasePlayer).AutoEnemySelection(this.AoERange, 180);
                } else {
                    unit.AutoEnemySelection(this.AoERange, 180);
                }
            }

            if (base.Activate(this.Caster.Position, direct)) {
                //aim at target
                if (findNewUnit) {
                    // Takes the enemy that AutoEnemySelection left in AutoAimTarget.
                    this.target = unit.AutoAimTarget;
                }

                if (this.target != null) {
                    unit.AutoAimTarget = null;
                    // The vector points from the target to the caster, so adding 180 to its angle
                    // turns the caster to face the target. For example, a target straight along +x
                    // gives the angle of (-1,0,0) plus 180.
                    Vector direction = unit.Position - this.target.Position;
                    direction.Normalize();
                    unit.OverrideAttackData(new ControllerData(AngleHelper.AngleFromDirection(direction) + 180, 1.0f), 0.15f);
                }

                return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (this.target != null && this.IsActive) {
                // Feeds the 250 ms check in Activate.
                this.lastActiveTickTime = Time.Milliseconds;

                // A dead target is cleared and the skill deactivated. The null checks below then
                // skip aiming and moving the effect.
                if (this.target.IsDead) {
                    this.target = null;
                    this.Deactivate();
                }

                BaseUnit unit = this.Caster as BaseUnit;

                if (this.target != null && unit != null) {
                    Vector direction = unit.Position - this.target.Position;
                    direction.Normalize();
                    unit.OverrideAttackData(new ControllerData(AngleHelper.AngleFromDirection(direction) + 180, 1.0f), 0.15f);
                }

                if (this.target != null && this.targetEffect != null) {
                    this.targetEffect.Effect.Position = this.target.Position + SoulcraftLevel.EffectOffsetFromGround;
                }
            } else if (this.targetEffect != null) {
                this.targetEffect.Deactivate();
                this.targetEffect = null;
            }

            // The flag is reset before spawning, so each time it is set produces exactly one
            // projectile.
            if (this.executeCast) {
                this.executeCast = false;

                // Carries the same magical damage as the other skills, plus
                // "LanceOfSanctuaryImpact", which GetPreloadData preloads.
                var projectile = new LanceOfSanctuaryProjectile(this.Caster, this.Caster.Position, this.Caster.Direction, ProjectileSpeed, AoERange,
                                                                new Damage(this.Caster.Level, this.Damage, this, this.ArmorModifiers, DamageType.Magical), 0.8f, this.EffectName, "LanceOfSanctuaryImpact");
                projectile.HitSoundName = this.SoundHitName;
                projectile.HitSoundObstacleName = this.SoundHitObstacleName;

                this.Caster.AttackAnimationDamageDelay = 0.75f;

                if (projectile.TrailEffect != null) {
                    projectile.DeactiveTrailEffectOnHit = true;
                    // The trail is rotated by the negated direction angle, as the Tests class does
                    // for each axis.
                    projectile.TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(this.Caster.Direction));
                }

                // The projectile does nothing until it is added to the caster's level.
                this.Caster.ParentLevel.Add(projectile);
            }
        }

        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            var node = base.SaveToXml(parentNode, info);

            switch (info.Mode) {
                case Delta.Utilities.Xml.LoadSaveMode.StaticMode:
                    // Written only in static mode, and read back in the same mode by LoadFromXml.
                    node.AddAttribute(SoundHitObstacleNameProperty, this.SoundHitObstacleName);
                    break;
            }

            return node;
        }

        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);

            switch (info.Mode) {
                case Delta.Utilities.Xml.LoadSaveMode.StaticMode:
                    this.SoundHitObstacleName = node.GetAttribute(SoundHitObstacleNameProperty, false);
                    break;
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddEffect("LanceOfSanctuaryImpact", 1);
            // Preloads the obstacle hit sound alongside the impact effect that the projectile
            // uses.
            data.AddSound(this.SoundHitObstacleName);
        }

        #region Tests

        public class Tests
        {
            /// <summary>
            /// Renders a grid with a look-at camera and a Demon player. Each press of Space
            /// replaces all four projectiles, one along each of +x, -x, +y and -y, with their
            /// trails rotated the same way as in Tick.
            /// </summary>
            public static void TestRotatedLanceEffect()
            {
                Screen.BackgroundColor = Color.Black;

                LookAtCamera cam = new LookAtCamera(new Vector(-5, -5, 5), Vector.Zero);
                BasePlayer player = new Soulcraft.Entities.Units.Player.Demon();
                BaseProjectile[] lance = new BaseProjectile[4];

                Application.Start(() => {
                    Delta.Rendering.Basics.Drawing.Grid.Draw();

                    if (Input.Keyboard.GetState(KeyboardButton.Space) == InputState.Pressed) {
                        lance[0] = new BaseProjectile(player, player.Position, new Vector(1, 0, 0), 5.0f, 5.0f, new Damage(1, 10.0f, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");
                        lance[1] = new BaseProjectile(player, player.Position, new Vector(-1, 0, 0), 5.0f, 5.0f, new Damage(1, 10.0f, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");
                        lance[2] = new BaseProjectile(player, player.Position, new Vector(0, 1, 0), 5.0f, 5.0f, new Damage(1, 10.0f, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");
                        lance[3] = new BaseProjectile(player, player.Position, new Vector(0, -1, 0), 5.0f, 5.0f, new Damage(1, 10.0f, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");

                        if (lance[0].TrailEffect != null) {
                            lance[0].DeactiveTrailEffectOnHit = true;
                            lance[0].TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(new Vector(1, 0, 0)));
                        }
                        if (lance[1].TrailEffect != null) {
                            lance[1].DeactiveTrailEffectOnHit = true;
                            lance[1].TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(new Vector(-1, 0, 0)));
                        }
                        if (lance[2].TrailEffect != null) {
                            lance[2].DeactiveTrailEffectOnHit = true;
                            lance[2].TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(new Vector(0, 1, 0)));
                        }
                        if (lance[3].TrailEffect != null) {
                            lance[3].DeactiveTrailEffectOnHit = true;
                            lance[3].TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(new Vector(0, -1, 0)));
                        }
                    }

                    // Each slot stays null until Space is first pressed. After that, every frame
                    // ticks and renders the projectile.
                    if (lance[0] != null) {
                        lance[0].Tick();
                        lance[0].Render();
                    }
                    if (lance[1] != null) {
                        lance[1].Tick();
                        lance[1].Render();
                    }
                    if (lance[2] != null) {
                        lance[2].Tick();
                        lance[2].Render();
                    }
                    if (lance[3] != null) {
                        lance[3].Tick();
                        lance[3].Render();
                    }
                });
            }
        }

        #endregion
    }
}
