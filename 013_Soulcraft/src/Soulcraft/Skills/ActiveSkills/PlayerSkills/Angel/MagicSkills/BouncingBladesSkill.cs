/*
 * Casts a blade at a chosen enemy. Activate picks a target or keeps the current one, turns the
 * player toward it and, on hosts not in Client mode, shows an aim marker over its head. Tick keeps
 * the player facing the target while the skill is active and moves the marker with it. When the
 * executeCast flag is set, Tick spawns one BouncingBladeProjectile aimed at the stored target. The
 * target and lastActiveTickTime fields carry the lock from one cast to the next, so casts with
 * only a short gap between them keep hitting the same enemy.
 */
using Soulcraft.Controller;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using BralaVan;
using Delta.PhysicsEngine;
using Delta.Rendering.Models;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills
{
    /// <summary>
    ///  Bouncing Blades: The caster summons mystical blades to attack the target. The blades bounce between enemies.
    ///  </summary>
    public class BouncingBladesSkill : ActiveSkill
    {
        /// <summary>
        /// Created once in LoadResources and handed to each BouncingBladeProjectile that Tick
        /// spawns.
        /// </summary>
        private Model bladeModel = null;

        /// <summary>
        /// Enemy locked by the last cast. It is kept across casts and cleared in Tick once it dies.
        /// </summary>
        private BaseUnit target = null;
        private EditorEffect targetEffect = null;
        /// <summary>
        /// Time of the last Tick that saw the skill active with a target. Activate compares it with
        /// the clock to decide whether the lock has run out.
        /// </summary>
        private long lastActiveTickTime = 0;

        #region Constructors

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// </summary>
        public BouncingBladesSkill()
            : this(null)
        {
        }

        public BouncingBladesSkill(BaseUnit setCaster)
            : base(TrackingType.BouncingBlades, "Bouncing Blades", setCaster,
            Equipment.EquipmentType.Amulet, UnitRace.Angel)
        {
            AnimationName = "ThreeSixtySlash";
            IsAutoAim = true;
        }

        #endregion Constructors

        #region Activate & Deactivate

        public override void ActivateEffect()
        {
            base.ActivateEffect();

            // An empty EffectName means no cast effect is configured, so nothing is spawned at the
            // caster.
            if (EffectName != "")
                EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
        }

        public override bool Activate(Vector position, bool direct)
        {
            if (!CanActivate)
                return false;

            if (!(Caster is BasePlayer player))
                return false;

            // A new enemy is picked when there is none, when it died, or when more than 250 ms
            // passed since Tick last saw the skill active. For example, with the last active tick
            // at 10,000 a cast at 10,200 keeps the lock; a cast at 10,300 drops it, and
            // AutoEnemySelection searches within AoERange.
            bool getNewTarget = target == null || target.IsDead || Time.Milliseconds - lastActiveTickTime > 250;
            if (getNewTarget)
                player.AutoEnemySelection(AoERange);

            // Without a fresh target the cast fails before base.Activate is called. When the old
            // lock is kept, an empty TargetUnit does not matter.
            if (getNewTarget && player.TargetUnit == null)
                return false;

            // The cast is anchored at the caster, not at the position passed in.
            if (base.Activate(Caster.Position, direct))
            {
                if (getNewTarget)
                    target = player.TargetUnit;

                // The pick now lives in the skill's own target field, and the player's selection
                // is cleared.
                player.TargetUnit = null;
                // This is the vector from target to player. Adding 180 to its angle turns it half
                // round, so the overridden attack direction points from the player toward the
                // target.
                Vector direction = player.Position - target.Position;
                direction.Normalize();
                player.OverrideAttackData(new ControllerData(
                    AngleHelper.AngleFromDirection(direction) + 180, 1.0f), 0.4f);

                // The aim marker is created only when the multiplayer mode is not Client. On
                // clients targetEffect stays null and Tick skips moving it.
                if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
                    targetEffect = EditorEffect.Activate("Aimselect", target.HeadBoneMatrix.Translation + Vector.UnitZ);

                return true;
            }

            return false;
        }

        #endregion Activate & Deactivate

        #region Tick

        public override void Tick()
        {
            base.Tick();

            // While the skill is active with a target, the timestamp is refreshed every frame.
            // This keeps the 250 ms lock in Activate alive during continuous casting.
            if (target != null && IsActive)
            {
                lastActiveTickTime = Time.Milliseconds;
                if (Caster is BasePlayer player)
                {
                    Vector direction = player.Position - target.Position;
                    direction.Normalize();
                    player.OverrideAttackData(new ControllerData(
                        AngleHelper.AngleFromDirection(direction) + 180, 1.0f), 0.4f);
                    if (targetEffect != null)
                        targetEffect.Effect.Position = target.HeadBoneMatrix.Translation + Vector.UnitZ;
                }

                // A dead target is dropped so that the next Activate picks a new one.
                if (target.IsDead)
                    target = null;
            }
            else if (targetEffect != null)
            {
                // Once the skill is inactive or has no target, the marker is removed and the field
                // reset, so a later cast creates a fresh one.
                targetEffect.Deactivate();
                targetEffect = null;
            }

            // Clearing the flag straight away means each time it is set produces at most one
            // projectile.
            if (executeCast)
            {
                executeCast = false;

                // If the target was lost before the flag came, no blade is thrown, but the physics
                // push below still happens.
                if (target != null)
                {
                    // The projectile gets twice AoERange as its range, plus the trail and impact
                    // effect names that GetPreloadData lists.
                    BouncingBladeProjectile projectile = new BouncingBladeProjectile(Caster,
                        new Soulcraft.Engine.Damage(Caster.Level, Damage, this, ArmorModifiers,
                        DamageType.Magical), AoERange * 2, ProjectileSpeed, bladeModel,
                        "BouncingBladeTrail", "BouncingBladeImpact", target);
                    projectile.HitSoundName = SoundHitName;
                    Caster.ParentLevel.Add(projectile);
                }

                if (Setup.HdPhysics)
                    Physics.ApplyExplosion(Caster.Position, 20f);
            }
        }

        #endregion Tick

        #region Preload & XNA Stuff

        /// <summary>
        /// Gets the preload data.
        /// </summary>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddEffect("BouncingBladeTrail", 2);
            data.AddEffect("BouncingBladeImpact", 5);
            data.AddEffect("Aimselect", 1);
            data.AddMesh("TripleCross");
        }

        public override void LoadResources()
        {
            base.LoadResources();

            // The model is loaded only on the first call; later calls reuse it.
            if (bladeModel == null)
                bladeModel = new Model("TripleCross");
        }

        #endregion Preload & XNA Stuff

        #region Name

        public override string GetNamePrefix()
        {
            // The localization key is the fixed prefix plus the drawn number, so a draw of 3 gives
            // skill_bouncingblade_prefix3.
            int random = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_bouncingblade_prefix" + random);
        }

        public override string GetNameSuffix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_bouncingblade_suffix" + random);
        }

        #endregion Name
    }
}
