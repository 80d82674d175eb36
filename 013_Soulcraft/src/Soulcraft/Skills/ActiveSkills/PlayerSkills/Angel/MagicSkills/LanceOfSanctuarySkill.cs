/*
 * Fires a lance from the caster along the caster's facing. Activate locks an enemy much as
 * Bouncing Blades does: it keeps the target for casts less than 250 ms apart and, on non-client
 * hosts, shows an aim marker. Unlike Bouncing Blades, a cast with no enemy found still succeeds.
 * Tick steers the player toward the target while the skill is active. When executeCast is set,
 * Tick launches a LanceOfSanctuaryProjectile whose trail is rotated to match the flight direction.
 * SoundHitObstacleName comes from the gameplay default object and is saved to and loaded from XML
 * in static mode. A nested Tests class fires four lances along the axes to check the trail
 * rotation.
 */
using System.ComponentModel;
using Soulcraft.Controller;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using BralaVan;
using Delta.PhysicsEngine;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Cameras;
using Delta.Rendering.Models;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills
{
    /// <summary>
    ///  Lance of Sanctuary: The caster fires a powerful lance in the direction of the target.
    ///  </summary>
    public class LanceOfSanctuarySkill : ActiveSkill
    {
        /// <summary>
        /// Attribute name shared by SaveToXml and LoadFromXml, so the value written is the value
        /// read back.
        /// </summary>
        private const string SoundHitObstacleNameProperty = "SoundHitObstacleName";
        /// <summary>
        /// The enemy lock carries over between casts; see the check in Activate.
        /// </summary>
        private BaseUnit target = null;
        private EditorEffect targetEffect = null;
        /// <summary>
        /// Time of the last Tick that saw the skill active with a target. It is compared with the
        /// clock to decide whether the lock has run out.
        /// </summary>
        private long lastActiveTickTime = 0;

        #region Properties

        /// <summary>
        /// Hidden from property grids through System.ComponentModel's Browsable attribute; the
        /// value is handled through GameplayValues and XML instead.
        /// </summary>
        [Browsable(false)]
        public string SoundHitObstacleName { get; protected set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// </summary>
        public LanceOfSanctuarySkill()
            : this(null)
        {
        }

        public LanceOfSanctuarySkill(BaseUnit setCaster)
            : base(TrackingType.LanceOfSanctuary, "Lance of Sanctuary", setCaster,
            EquipmentType.Amulet, UnitRace.Angel)
        {
            AnimationName = "LeftHandThrow";
            SoundHitObstacleName = "";
            IsAutoAim = true;

            // Looks up the shared default object for this type name. If one exists, its obstacle
            // hit sound replaces the empty default set above.
            LanceOfSanctuarySkill skill = GameplayValues.
                GetDefaultValueObject(GetType().Name) as LanceOfSanctuarySkill;

            if (skill != null)
            {
                SoundHitObstacleName = skill.SoundHitObstacleName;
            }
        }

        #endregion Constructors

        #region Activate & Deactivate

        public override void ActivateEffect()
        {
            base.ActivateEffect();
        }

        public override bool Activate(Vector position, bool direct)
        {
            if (!CanActivate)
                return false;

            if (!(Caster is BasePlayer player))
                return false;

            // A new enemy is searched for when there is none, it died, or more than 250 ms passed
            // since Tick last saw the skill active. For example, with the last tick at 5,000, a
            // cast at 5,300 searches again.
            bool getNewTarget = target == null || target.IsDead || Time.Milliseconds - lastActiveTickTime > 250;
            if (getNewTarget)
                player.AutoEnemySelection(AoERange);

            // The cast is anchored at the caster. Unlike Bouncing Blades, a missing target does
            // not stop it.
            if (base.Activate(Caster.Position, direct))
            {
                if (getNewTarget)
                    target = player.TargetUnit;

                // With no target the player is not steered and no marker appears, but Activate
                // still returns true.
                if (target != null)
                {
                    player.TargetUnit = null;
                    // This is the target-to-player vector. The +180 turns its angle half round so
                    // the player faces the target. The third argument here is 0.15, where Bouncing
                    // Blades passes 0.4.
                    Vector direction = player.Position - target.Position;
                    direction.Normalize();
                    player.OverrideAttackData(new ControllerData(
                        AngleHelper.AngleFromDirection(direction) + 180, 1.0f), 0.15f);

                    // The marker exists only when the multiplayer mode is not Client. Elsewhere
                    // targetEffect stays null and the position update in Tick is skipped.
                    if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
                        targetEffect = EditorEffect.Activate("Aimselect", target.HeadBoneMatrix.Translation + Vector.UnitZ);
                }

                return true;
            }

            return false;
        }

        #endregion Activate & Deactivate

        #region Tick

        public override void Tick()
        {
            base.Tick();

            // Refreshing the timestamp every active frame keeps the lock valid for the next
            // Activate within 250 ms.
            if (target != null && IsActive)
            {
                lastActiveTickTime = Time.Milliseconds;

                if (Caster is BasePlayer player)
                {
                    Vector direction = player.Position - target.Position;
                    direction.Normalize();
                    player.OverrideAttackData(new ControllerData(
                        AngleHelper.AngleFromDirection(direction) + 180, 1.0f), 0.15f);
                }

                // This marker sits at the target's position plus the ground offset, not over the
                // head bone as in Bouncing Blades.
                if (targetEffect != null)
                    targetEffect.Effect.Position = target.Position + SoulcraftLevel.EffectOffsetFromGround;

                // A dead target is cleared so the next cast searches again.
                if (target.IsDead)
                    target = null;
            }
            else if (targetEffect != null)
            {
                // The marker is removed once the skill is inactive or has no target.
                targetEffect.Deactivate();
                targetEffect = null;
            }

            // Clearing the flag first means each time it is set yields exactly one lance.
            if (executeCast)
            {
                executeCast = false;

                // The lance starts at the caster and flies along Caster.Direction rather than
                // straight at the stored target. The target affects it only through the facing set
                // by the steering calls above. EffectName is used as the trail and
                // LanceOfSanctuaryImpact as the impact.
                LanceOfSanctuaryProjectile projectile = new LanceOfSanctuaryProjectile(
                    Caster, Caster.Position, Caster.Direction, ProjectileSpeed, AoERange, new Soulcraft.Engine.Damage(Caster.Level,
                    Damage, this, ArmorModifiers, DamageType.Magical), 0.8f, EffectName,
                    "LanceOfSanctuaryImpact");
                projectile.HitSoundName = SoundHitName;
                projectile.HitSoundObstacleName = SoundHitObstacleName;
                // Set on the caster each time a lance is launched.
                Caster.AttackAnimationDamageDelay = 0.75f;

                // TrailEffect can be null, so both the trail settings and its rotation are applied
                // only when it exists.
                if (projectile.TrailEffect != null)
                {
                    projectile.DeactiveTrailEffectOnHit = true;
                    // The trail is rotated about Z by the negated angle of the flight direction,
                    // so it lines up with the lance.
                    projectile.TrailEffect.Effect.Rotation = new Vector(0, 0,
                        -AngleHelper.AngleFromDirection(Caster.Direction));
                }

                Caster.ParentLevel.Add(projectile);
            }
        }

        #endregion Tick

        #region Save & Load XML

        /// <summary>
        /// Saves the object in an XML node.
        /// </summary>
        /// <param name="parentNode">Parent node.</param>
        /// <param name="info">XML info.</param>
        /// <returns>An XML node representation of this object.</returns>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            // The obstacle sound is written only in static mode; other save modes store just what
            // the base class writes.
            if (info.Mode == LoadSaveMode.StaticMode)
                node.AddAttribute(SoundHitObstacleNameProperty, SoundHitObstacleName);

            return node;
        }

        /// <summary>
        /// Loads the object from an XML node.
        /// </summary>
        /// <param name="node">The XML node that represents the object.</param>
        /// <param name="info">XML info.</param>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // The attribute is read only in static mode and when CheckVersion(23) passes.
            // Otherwise the value set in the constructor stays.
            if (info.Mode == LoadSaveMode.StaticMode &&
                info.CheckVersion(23))
            {
                SoundHitObstacleName = node.GetAttribute(SoundHitObstacleNameProperty, false);
            }
        }

        #endregion Save & Load XML

        #region Preload & XNA Stuff

        /// <summary>
        /// Gets the preload data.
        /// </summary>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddEffect("LanceOfSanctuaryImpact", 1);
            data.AddEffect("Aimselect", 1);
            // The obstacle hit sound is preloaded by name, and that name may be the empty default
            // from the constructor.
            data.AddSound(SoundHitObstacleName);
        }

        #endregion Preload & XNA Stuff

        #region Name

        public override string GetNamePrefix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            // The key is the fixed prefix plus the drawn number, for example
            // skill_lanceofsanctuary_prefix2.
            return Localization.Get("skill_lanceofsanctuary_prefix" + random);
        }

        public override string GetNameSuffix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_lanceofsanctuary_suffix" + random);
        }

        #endregion Name

        #region Tests

        /// <summary>
        /// Manual visual check that runs its own application loop instead of a game level.
        /// </summary>
        public class Tests
        {
            public static void TestRotatedLanceEffect()
            {
                Screen.BackgroundColor = Color.Black;
                // The camera looks at the origin from a diagonal, so lances along all four axes
                // stay in view.
                LookAtCamera camera = new LookAtCamera(new Vector(-5.0f, -5.0f, 5.0f), Vector.Zero);
                BasePlayer player = new Soulcraft.Entities.Units.Player.Demon();
                BaseProjectile[] lance = new BaseProjectile[4];

                BralaVan.Application.Start(delegate ()
                {
                    Grid.Draw();
                    // On each Space release, all four slots are refilled with new projectiles, and
                    // the previous ones are no longer ticked.
                    if (Delta.InputSystem.Input.Keyboard.GetState(Delta.InputSystem.Buttons.KeyboardButton.Space) == Delta.InputSystem.InputState.Released)
                    {
                        // The four lances leave the player's position along +X, -X, +Y and -Y,
                        // using the same trail rotation formula as Tick. This makes any mismatch
                        // between direction and trail visible.
                        lance[0] = new BaseProjectile(player, player.Position, new Vector(1, 0, 0), 5, 5,
                            new Soulcraft.Engine.Damage(1, 10, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");
                        lance[1] = new BaseProjectile(player, player.Position, new Vector(-1, 0, 0), 5, 5,
                            new Soulcraft.Engine.Damage(1, 10, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");
                        lance[2] = new BaseProjectile(player, player.Position, new Vector(0, 1, 0), 5, 5,
                            new Soulcraft.Engine.Damage(1, 10, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");
                        lance[3] = new BaseProjectile(player, player.Position, new Vector(0, -1, 0), 5, 5,
                            new Soulcraft.Engine.Damage(1, 10, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");

                        if (lance[0].TrailEffect != null)
                        {
                            lance[0].DeactiveTrailEffectOnHit = true;
                            lance[0].TrailEffect.Effect.Rotation = new Vector(0, 0,
                                -AngleHelper.AngleFromDirection(new Vector(1, 0, 0)));
                        }

                        if (lance[1].TrailEffect != null)
                        {
                            lance[1].DeactiveTrailEffectOnHit = true;
                            lance[1].TrailEffect.Effect.Rotation = new Vector(0, 0,
                                -AngleHelper.AngleFromDirection(new Vector(-1, 0, 0)));
                        }

                        if (lance[2].TrailEffect != null)
                        {
                            lance[2].DeactiveTrailEffectOnHit = true;
                            lance[2].TrailEffect.Effect.Rotation = new Vector(0, 0,
                                -AngleHelper.AngleFromDirection(new Vector(0, 1, 0)));
                        }

                        if (lance[3].TrailEffect != null)
                        {
                            lance[3].DeactiveTrailEffectOnHit = true;
                            lance[3].TrailEffect.Effect.Rotation = new Vector(0, 0,
                                -AngleHelper.AngleFromDirection(new Vector(0, -1, 0)));
                        }
                    }

                    // Each slot is null until Space is first released, so only filled slots are
                    // ticked and rendered every frame.
                    if (lance[0] != null)
                    {
                        lance[0].Tick();
                        lance[0].Render();
                    }

                    if (lance[1] != null)
                    {
                        lance[1].Tick();
                        lance[1].Render();
                    }

                    if (lance[2] != null)
                    {
                        lance[2].Tick();
                        lance[2].Render();
                    }

                    if (lance[3] != null)
                    {
                        lance[3].Tick();
                        lance[3].Render();
                    }

                });
            }
        }

        #endregion Tests
    }
}
