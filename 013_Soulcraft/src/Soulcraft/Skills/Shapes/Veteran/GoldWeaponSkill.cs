/*
 * A throwing melee attack: Activate picks or keeps a target through auto enemy selection, faces
 * the caster at it, starts a countdown equal to CastingDelay and spends an empower charge when one
 * is available. Tick keeps steering the caster's attack input toward a living target. While that
 * countdown runs and the casting delay is over, Tick launches a PlayerModelProjectile carrying the
 * shown weapon model, which spins and is set to return. An empowered throw doubles the radius,
 * multiplies the damage and swaps the hit effect. Deactivate drops the target and its effect, and
 * the XML methods persist the empowered multiplier and the alternative effect.
 */
using System;
using BralaVan;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Engine;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.AttributeModifiers;
using Soulcraft.Helpers;
using Delta.Utilities.Helpers;

namespace Soulcraft.Skills.Shapes.Veteran
{
    /// <summary>
    /// The default weapon skill of `Veteran` which uses `PlayerModelProjectile`s.
    /// </summary>
    public class GoldWeaponSkill : MeeleSkill
    {
        /// <summary>
        /// Attribute names for the values that SaveToXml writes and LoadFromXml reads back in
        /// instance mode.
        /// </summary>
        private const string empoweredDamageProperty = "EmpoweredDamageMultiplier";
        private const string alternativeEffectProperty = "AlternativeEffect";
        private const string SoundHitObstacleNameProperty = "SoundHitObstacleName";

        /// <summary>
        /// The enemy the throw aims at; it is kept between activations until it dies or Deactivate
        /// clears it.
        /// </summary>
        private BaseUnit target;
        private EditorEffect targetEffect;

        private string alternativeEffect;
        private float empoweredDamageMultiplier;
        /// <summary>
        /// Set in Activate when an empower charge is spent and cleared once the empowered
        /// projectile is created, so only one throw uses the boosted values.
        /// </summary>
        private bool isEmpoweredAttack;

        public string SoundHitObstacleName { get; protected set; }

        /// <summary>
        /// The amount of time left until the attack animation starts creating a projectile.
        /// </summary>
        public float AttackAnimationDamageDelay { get; private set; }

        /// <summary>
        /// Players must show a weapon, since the projectile carries the weapon model; other casters
        /// only need the base check.
        /// </summary>
        public override bool CanActivate
        {
            get
            {
                BasePlayer player = Caster as BasePlayer;
                if (player != null)
                {
                    return base.CanActivate && player.ShowWeapon; // Do not throw weapon when none is shown.
                }
                else
                {
                    return base.CanActivate;
                }
            }
        }

        public override bool AllowMovement
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// While the caster is empowered the cooldown is halved; for example, a base cooldown of
        /// 1.2 becomes 0.6.
        /// </summary>
        public override float Cooldown
        {
            get
            {
                BaseUnit unit = Caster as BaseUnit;
                if (unit != null && EmpowerBuff.IsEmpowered(unit))
                {
                    return base.Cooldown * 0.5f;
                }
                return base.Cooldown;
            }
        }

        public GoldWeaponSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Creates a default weapon skill.
        /// </summary>
        public GoldWeaponSkill(BaseUnit setCaster)
            : base(TrackingType.Meele, typeof(GoldWeaponSkill).Name, setCaster, UnitRace.Angel)
        {
            IsThrowingAttack = true;

            //Defaults:
            GoldWeaponSkill skill = GameplayValues.GetDefaultValueObject(this.GetType().Name) as GoldWeaponSkill;
            // Copies the multiplier, activation sound and alternative effect from the
            // GameplayValues default object for this type when one exists; otherwise these fields
            // keep their defaults.
            if (skill != null)
            {
                empoweredDamageMultiplier = skill.empoweredDamageMultiplier;
                SoundActivateName = skill.SoundActivateName;
                alternativeEffect = skill.alternativeEffect;
            }
        }

        public override void Tick()
        {
            base.Tick();
            BaseUnit casterPlayer = Caster as BaseUnit;
            // While the skill is active with a target, a dead target ends the skill and a living
            // one keeps the caster's attack aimed at it.
            if ((target != null) && (IsActive))
            {
                if (target.IsDead)
                {
                    target = null;
                    Deactivate();
                }
                if (target != null && casterPlayer != null)
                {
                    // The vector runs from the target to the caster, and adding 180 degrees turns
                    // it around; with the target due east, the vector points west and the override
                    // points east.
                    Vector direction = casterPlayer.Position - target.Position;
                    direction.Normalize();
                    // The override is applied at strength 1 with 0.15 as its duration argument.
                    casterPlayer.OverrideAttackData(new Controller.ControllerData(AngleHelper.AngleFromDirection(direction) + 180f, 1f), 0.15f);
                }
            }
            // The countdown drops by the frame time, and a projectile is launched on ticks where
            // it is still positive, RemainingCastingDelay has run out, and a weapon model is
            // present and shown.
            if (AttackAnimationDamageDelay > 0f)
            {
                AttackAnimationDamageDelay -= Time.Delta;
                if (RemainingCastingDelay <= 0f && casterPlayer != null && casterPlayer.Items != null && casterPlayer.WeaponItem != null && casterPlayer.WeaponItem.Model != null && casterPlayer.ShowWeapon)
                {
                    // Without a target the throw follows the caster's facing.
                    Vector direction = target == null ? Caster.Direction : target.Position - Caster.Position;
                    direction.Normalize();

                    // Get information of the item.
                    string hitEffectName = AttackList[CurrentAttackIndex].DamageList[0].EffectHitName;
                    // The hit effect, hit sound and damage factor all come from the first damage
                    // entry of the current attack.
                    string soundName = AttackList[CurrentAttackIndex].DamageList[0].SoundHitName;
                    float damageFactor = AttackList[CurrentAttackIndex].DamageList[0].DamageFactor;

                    // Create a weapon wrapped projectile.
                    PlayerModelProjectile projectile = null;
                    if (isEmpoweredAttack == false)
                    {
                        // Normal throw: radius AoERange, damage equal to Damage times the attack's
                        // damage factor, hit effect from the attack data, and a 1.5-second
                        // lifetime.
                        projectile = new PlayerModelProjectile(
                            Caster, // BaseObject setCaster.
                            Caster.Position + Vector.UnitZ, // Vector setColliderPosition.
                            direction, // Vector setForward.
                            ProjectileSpeed, // float setForce.
                            AoERange, // float setRadius.
                            new Damage(this.Caster.Level, Damage * damageFactor, this, ArmorModifiers, DamageType.Physical), // Damage setDamage.
                            1.5f, // float setMaxLifetime in seconds.
                            EffectName, // string effectName.
                            hitEffectName,
                            casterPlayer.WeaponItem.Model,
                            true)
                        {
                            HitSoundName = soundName,
                        }; // ModelInstance (weapon) setModel.
                    }
                    else
                    {
                        // Empowered throw: with AoERange 3, Damage 10, a factor of 1.5 and a
                        // multiplier of 2 it gets radius 6 and damage 30, and the alternative
                        // effect replaces the hit effect.
                        float scale = 2f;
                        projectile = new PlayerModelProjectile(
                            Caster, // BaseObject setCaster.
                            Caster.Position + Vector.UnitZ, // Vector setColliderPosition.
                            direction, // Vector setForward.
                            ProjectileSpeed, // float setForce.
                            AoERange * scale, // float setRadius.
                            new Damage(this.Caster.Level, Damage * damageFactor * empoweredDamageMultiplier, this, ArmorModifiers, DamageType.Physical), // Damage setDamage.
                            1.5f, // float setMaxLifetime in seconds.
                            EffectName,
                            alternativeEffect,
                            casterPlayer.WeaponItem.Model,
                            true)
                        {
                            HitSoundName = soundName
                        }; // ModelInstance (weapon) setModel.
                        // Cleared here, so the next throw is normal unless another charge is
                        // spent.
                        isEmpoweredAttack = false;
                    }
                    // Both kinds of throw get Return and Rotate set, a rotation amount of 75 on Y,
                    // and an orientation turned by 90 on Z.
                    projectile.Return = true;
                    projectile.Rotate = true;
                    projectile.RotationAmount = new Vector(0, 75f, 0);
                    projectile.Orientation -= new Vector(0, 0, 90f);
                    // The projectile is launched by adding it to the caster's level.
                    Caster.ParentLevel.Add(projectile);
                }
            }
        }

        /// <summary>
        /// Empty override, so calls that would set the remaining cooldown do nothing for this
        /// skill.
        /// </summary>
        public override void SetRemainingCooldown()
        {
        }

        /// <summary>
        /// The given position is not used; the base activation always runs from the caster's own
        /// position.
        /// </summary>
        public override bool Activate(Vector position, bool direct)
        {
            BaseUnit casterPlayer = Caster as BaseUnit;
            if (casterPlayer == null)
            {
                return false;
            }

            // We want auto targeting only during activation of the weapon skill.
            //1. Find target if we don't already have one.
            bool needsNewTarget = target == null || target.IsDead;
            // Auto-selection searches within twice the AoERange over 180 degrees, and runs only
            // when there is no living saved target.
            if (needsNewTarget)
            {
                // Called through the BasePlayer type for players, otherwise through BaseUnit.
                if (casterPlayer is BasePlayer)
                {
                    (casterPlayer as BasePlayer).AutoEnemySelection(AoERange * 2f, 180f);
                }
                else
                {
                    casterPlayer.AutoEnemySelection(AoERange * 2f, 180f);
                }
            }

            // Everything below runs only when the base activation succeeds.
            if (base.Activate(Caster.Position, direct))
            {
                Sound.Play(this.SoundActivateName);

                //Start attack.
                AttackAnimationDamageDelay = CastingDelay;

                // IsActive lets Tick steer toward the target, and the countdown set just above
                // lets Tick launch the projectile.
                IsActive = true;

                // The charge is spent at activation, not when the projectile leaves; the flag
                // carries the boost over to Tick.
                if (EmpowerBuff.IsEmpowered(casterPlayer))
                {
                    isEmpoweredAttack = true;
                    Sound.Play("LightBombActivate");

                    EmpowerBuff.UseChargeFrom(casterPlayer);
                }

                //2. Save player target.
                if (needsNewTarget)
                {
                    // A kept target is not replaced here, though UpdateUnitTarget below still
                    // prefers a fresh aim target when the caster has one.
                    target = casterPlayer.AutoAimTarget;
                }

                if (target != null)
                {
                    // UpdateUnitTarget keeps the saved target when the caster has no aim target.
                    UpdateUnitTarget(casterPlayer);
                    // MediumShake is used as the turn speed factor while a target is held; without
                    // one the factor is 1.
                    CastingTurnSpeedFactor = MediumShake;
                }
                else
                {
                    CastingTurnSpeedFactor = 1f;
                }

                return true;
            }
            return false;
        }

        private void UpdateUnitTarget(BaseUnit casterPlayer)
        {
            // The target must be non-null at this point, which Activate checks before calling.
            target = casterPlayer.AutoAimTarget ?? target;
            casterPlayer.AutoAimTarget = null; //IMPORTANT: Otherwise we are using both (player slot and skill) which mixes up.
            Vector direction = target.Position - casterPlayer.Position;
            direction.Normalize();
            // Turns the caster straight toward the target.
            casterPlayer.Direction = direction;
        }

        /// <summary>
        /// Cleanup runs only when the base deactivation succeeds: it ends any target effect, resets
        /// the target's blend color to black and forgets the target.
        /// </summary>
        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                if (targetEffect != null)
                {
                    targetEffect.Deactivate();
                    targetEffect = null;
                }
                if (target != null && target.Model.BlendColor != PreciseColor.Black)
                {
                    target.Model.BlendColor = PreciseColor.Black;
                }
                target = null;

                return true;
            }
            return false;
        }

        public override void GetPreloadData(PreloadData data)
        {
            // Adds one instance each of the impact and empowered-hit effects on top of the base
            // preload data.
            base.GetPreloadData(data);
            data.AddEffect("WeaponThrowImpact", 1);
            data.AddEffect("WeaponThrowFireEmpoweredHit", 1);
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Only instance-mode loads read these two values; other modes keep what the
            // constructor copied from the defaults. Invariant culture parses "2.5" the same under
            // any system locale.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                empoweredDamageMultiplier = float.Parse(node.GetAttribute(empoweredDamageProperty, false), System.Globalization.CultureInfo.InvariantCulture);
                alternativeEffect = node.GetAttribute(alternativeEffectProperty, false);
            }
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode xmlNode = base.SaveToXml(parentNode, info);

            // Written in every mode, with invariant culture to match the parse in LoadFromXml.
            xmlNode.AddAttribute(empoweredDamageProperty, empoweredDamageMultiplier.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlNode.AddAttribute(alternativeEffectProperty, alternativeEffect);

            return xmlNode;
        }
    }
}
