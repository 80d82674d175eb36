/*
 * Flies a soul from a caster unit to a target unit and, on contact, gives the target a soul amount
 * and an energy amount if it is a player. The constructor points it away from the target, turned
 * 45 to one side chosen at random, so it first swings out before homing. Tick then moves it in two
 * phases split by lifeTime: for the first 2 seconds it steers by adding an acceleration toward the
 * target to its velocity, and after that it rotates Orientation toward the target and sets its
 * speed from the remaining distance. Contact is tested each tick on the XY plane and leads to
 * OnHit, which pays out, plays the hit sound, stops the trail and removes the soul from its level.
 */
namespace Soulcraft.Entities.Projectiles
{
    using System;
    using Delta;
    using BralaVan;
    using Delta.InputSystem;
    using Delta.Rendering.Basics;
    using Delta.Rendering.Basics.Drawing;
    using Delta.Rendering.Basics.Fonts;
    using Delta.Rendering.Cameras;
    using Delta.Rendering.Effects;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Soulcraft.AttributeModifiers;
    using Soulcraft.Engine;
    using Soulcraft.Entities.Projectiles;
    using Soulcraft.Entities.Units;
    using Soulcraft.Entities.Units.Player;
    using Soulcraft.Helpers;
    using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

    #region Using Directives

    #endregion

    /// <summary>
    /// An SoulHomingProjectile.
    /// </summary>
    public class SoulHomingProjectile : BaseProjectile
    {
        #region Constants and Fields

        private const float MaxSpeed = 15.0f;

        /// <summary>
        /// Clamped to zero or more in the constructor and handed to the target in OnHit.
        /// </summary>
        private long soulAmount;
        private float energyAmount;
        private BaseUnit homingTarget;

        /// <summary>
        /// Seconds since creation, summed in Tick; above 2 it switches the steering mode.
        /// </summary>
        private float lifeTime;

        #endregion

        #region Constructors and Destructors


        /// <summary>
        /// The soul starts one unit above the caster and is aimed at the target's position; its
        /// Damage is zero and magical, so the payout is made in OnHit rather than as damage.
        /// </summary>
        public SoulHomingProjectile(BaseUnit setCaster, BaseUnit setHomingTarget, long soulAmount, float energyAmount)
            : base(
                setCaster, 
                setCaster.Position + Vector.UnitZ, 
                setHomingTarget.Position, 
                10,
                100, 
                new Damage(0, 0, null, null, DamageType.Magical), 
                0.75f /* nullRadius */,
                "Soul",
				"")
        {
            this.DeactiveTrailEffectOnHit = true;
            // Negative amounts become 0; for example -3 souls pays nothing.
            this.soulAmount = Math.Max(0, soulAmount);
            this.energyAmount = Math.Max(0, energyAmount);
            this.homingTarget = setHomingTarget;

            // Target-to-soul vector, so the starting direction points away from the target.
            Vector targetDirection = this.Position - homingTarget.Position;
            targetDirection.Normalize();
            // Only the sign of the random float is used, which gives a rotation of +45 or -45
            // about the Z axis.
            Matrix randomRotation = Matrix.CreateRotationZ((MathHelper.Sign(RandomHelper.RandomFloat(-5.0f, 5.0f)) * 45));
            Vector rotatedDirection = Vector.Zero;
            Vector.Transform(ref targetDirection, ref randomRotation, ref rotatedDirection);
            this.Direction = rotatedDirection;

            this.lifeTime = 0;
        }

        #endregion

        #region Methods

        public override void Tick()
        {
            this.lifeTime += Time.Delta;

            if (this.TrailEffect != null)
            {
                this.TrailEffect.Effect.Position = this.Position;
                this.TrailEffect.Effect.Rotation = -this.Orientation;
            }

            // The Z components are dropped, so homing and the hit test ignore height; a soul at
            // (0,0,1) and a target at (0,0.5,0) are 0.5 apart.
            Vector directionToTarget = new Vector(
                this.homingTarget.Position.X, this.homingTarget.Position.Y, 0) - 
                new Vector(this.Position.X, this.Position.Y, 0);

            // Compared with Radius below, so contact means the XY distance is under the
            // projectile's radius.
            float curDistanceToTarget = directionToTarget.Length;

            // Check if we have hit our target.
            if (curDistanceToTarget < this.Radius)
            {
                // Tick does not return after the hit and still runs the steering and movement
                // below in this frame.
                this.OnHit(this.homingTarget);
            }

            // Rotate towards the target and adjust the speed to the distance
            if (this.lifeTime > 2)
            {
				// The negated angle between heading and target is passed through
				// AngleHelper.DeltaBetweenAngles, then applied at 5 times per second of that
				// angle, so the turn slows as it closes.
				float angle = -Delta.Utilities.Datatypes.Vector.AngleBetweenVectors(this.Direction, directionToTarget);
                angle = AngleHelper.DeltaBetweenAngles(0, angle);
                this.Orientation += new Delta.Utilities.Datatypes.Vector(0, 0, angle * Time.Delta * 5);
                // Speed follows the distance plus 5, so it never drops below 5; at distance 4 the
                // speed is 9.
                this.Speed = directionToTarget.Length + 5;
            }

            // Make the soul follow the target
            else
            {
                // Velocity plus 3 times the target vector per second; with speed 10 along X,
                // target vector (0,6,0) and a delta of 0.1, velocity becomes (10,1.8,0) and speed
                // about 10.16.
                Vector desiredDirection = this.Direction * this.Speed;
                desiredDirection += 3.0f * directionToTarget * Time.Delta;
                this.Speed = desiredDirection.Length;
                this.Direction = desiredDirection;
            }

            this.Position += this.Direction * Time.Delta * this.Speed;
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            // Only a player target receives souls and energy; any other target just absorbs the
            // soul.
            if (this.homingTarget is BasePlayer)
            {
                var targetPlayer = (BasePlayer)this.homingTarget;
                targetPlayer.TakeLevelSouls(this.soulAmount);
                targetPlayer.IncreaseEnergy(this.energyAmount);
            }

            if (this.HitSoundName != string.Empty)
            {
                Sound.Play(this.HitSoundName);
            }

            // Deactivate trail if any
			if (this.TrailEffect != null)
			{
				// The constructor sets DeactiveTrailEffectOnHit to true, so this soul deactivates
				// its trail unless the flag is changed later.
				if (this.DeactiveTrailEffectOnHit)
                {
                    this.TrailEffect.Effect.Deactivate();
                }
                else
                {
                    this.TrailEffect.Effect.StopEmitters();
                }
            }

            if (this.ParentLevel != null)
            {
                // Without a parent level the soul is not removed, and the method still returns
                // true.
                this.ParentLevel.Remove(this);
            }

            // Always reports the hit as handled.
            return true;
        }

        #endregion

        /// <summary>
        /// Interactive check: each release of Space spawns a new soul from a HellHound to an Angel
        /// and deactivates the previous soul's trail. Every frame it ticks and renders the soul by
        /// hand, prints its orientation, and draws the grid with the picking boxes, the player's
        /// green and the spawner's red.
        /// </summary>
        public static class Tests
        {
            #region Public Methods

            public static void SpawnSoul()
            {
                Screen.BackgroundColor = Color.Black;

                BaseUnit player = new Angel(new Vector(-5, 7.5f, 0));
                BaseUnit spawner = new Units.Enemies.CannonFodderEnemies.HellHound(Vector.Zero);
                SoulHomingProjectile soul = null;

                LookAtCamera camera = new LookAtCamera(new Vector(0, -12, 10));

                Application.Start(() =>
                {
                    if (Input.Keyboard.GetState(Delta.InputSystem.Buttons.KeyboardButton.Space) == Delta.InputSystem.InputState.Released)
                    {
                        if (soul != null)
                        {
                            soul.TrailEffect.Deactivate();
                        }

                        soul = new SoulHomingProjectile(spawner, player, 1, 1);
                    }

                    if (soul != null)
                    {
                        soul.Tick();
                        soul.Render();
                        Font.Default.WriteTopLeft("Soul Orientation: " + soul.Orientation);
                    }

                    Grid.Draw();
                    Box.DrawOutline(player.PickingBox.Min, player.PickingBox.Max, Color.Green);
                    Box.DrawOutline(spawner.PickingBox.Min, spawner.PickingBox.Max, Color.Red);
                });
            }

            #endregion
        }
    }
}
