/*
 * Two-mode magic skill driven by whether a visible marked enemy is within AoERange. Without one,
 * activation auto-selects an enemy, turns the caster toward it, adds half the energy cost back and
 * throws a rotating knife projectile. With one, activation starts a dash: a forward dash buff,
 * damage reduction and a non-solid caster. Tick looks the mark up again every frame, steers the
 * caster at it, and within 2 units deals the assassination hit, stuns the target, removes its
 * marks and pushes back other nearby enemies. MaterialName, SoundActivateName and the animation
 * switch with the same mark state, and reading the mark also strips marks from enemies that have
 * moved out of range.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Delta.Utilities.Xml;
using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Models;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units.Player;
using Delta.Utilities.Helpers;
using Delta.Rendering.Effects;

namespace Soulcraft.Skills.Shapes.Thief
{
    public class ThiefMagicSkill : MagicSkill
    {
        private const string AlternativeMaterialNameProperty = "AlternativeMaterialName";
        private const string AssesinationDamageMultiplierProperty = "AssasinationDamageMultiplier";

        /// <summary>
        /// Created lazily in LoadResources and passed to every thrown projectile; it is null until
        /// resources are loaded.
        /// </summary>
        private Model knifeModel;

        /// <summary>
        /// Refreshed by both Tick and Activate through GetMarkedUnit; it drives the material, the
        /// sound and the choice between throw and dash.
        /// </summary>
        private BaseUnit currentMarkedUnit;
        /// <summary>
        /// Both buffs are set only when a dash starts and are deactivated when the dash hits or
        /// loses its mark.
        /// </summary>
        private DashForwardBuff dashForwardBuff;
        private DamageReductionBuff damageReductionBuff;
        
        /// <summary>
        /// Set by a throw and consumed by the next Tick that still has a live target, which sets a
        /// 1 second cooldown once.
        /// </summary>
        private bool justThrownKnife;
        private bool isDashing;

        /// <summary>
        /// Enemy picked by auto-selection at throw time; it is cleared when it dies.
        /// </summary>
        private BaseUnit target;
        private EditorEffect targetEffect;

        private string alternativeMaterialName;
        private float assassinationDamageMultiplier;

        /// <summary>
        /// While a marked unit is known, the alternative material is shown instead of the base one.
        /// </summary>
        public override string MaterialName
        {
            get
            {
                if (this.currentMarkedUnit != null)
                    return this.alternativeMaterialName;

                return base.MaterialName;
            }
            protected set
            {
                base.MaterialName = value;
            }
        }

        public override string SoundActivateName
        {
            get
            {
                if (this.currentMarkedUnit != null)
                    return SoundActiveName;

                return base.SoundActivateName;
            }
        }

 
        public ThiefMagicSkill()
            : this(null)
        {

        }

        public ThiefMagicSkill(BaseUnit setCaster)
            : base(BaseSkill.TrackingType.Magic, "ThiefMagicSkill", setCaster, UnitRace.Angel)
        {
            // Copies the tuning values from the gameplay default object; without one, the
            // multiplier stays 0 and the assassination hit deals no damage.
            var skill = GameplayValues.GetDefaultValueObject(this.GetType().Name) as ThiefMagicSkill;
            if (skill != null)
            {
                this.alternativeMaterialName = skill.alternativeMaterialName;
                this.assassinationDamageMultiplier = skill.assassinationDamageMultiplier;
            }
        }


        public override void Tick()
        {
            base.Tick();

            // The marked unit is looked up again each frame, so a mark that expires or leaves
            // range ends the dash.
            this.currentMarkedUnit = this.GetMarkedUnit();

            // A mark lost mid-dash ends the dash without a hit: solidity comes back and both buffs
            // are dropped.
            if (this.isDashing && this.currentMarkedUnit == null)
            {
                this.Caster.Unit.IsSolid = true;
                this.dashForwardBuff.Deactivate();
                this.damageReductionBuff.Deactivate();
                this.isDashing = false;
            }

            if (this.isDashing && this.currentMarkedUnit != null)
            {
                Vector delta = this.currentMarkedUnit.Position - this.Caster.Position;
                // The squared length is taken before Normalize, because afterwards the vector has
                // length 1.
                var distanceSq = delta.LengthSquared;
                delta.Normalize();

                this.Caster.Unit.Direction = delta;

                // Compared squared to avoid a square root: an offset of (1.5, 1) gives 3.25, which
                // is at most 4, so the hit lands.
                if (distanceSq <= 2f * 2f)
                {
                    this.currentMarkedUnit.TakeDamage(this.Caster, new Damage(Caster.Level, Damage * this.assassinationDamageMultiplier, this, ArmorModifiers, DamageType.Magical), true);
                    this.Caster.Unit.IsSolid = true;

                    new StunningBuff(this.Caster, 2.5f, "Stun").Activate(this.currentMarkedUnit);

                    foreach (var modifier in this.currentMarkedUnit.ActiveBuffs)
                    {
                        if (modifier is MarkBuff)
                        {
                            modifier.Deactivate();
                        }
                    }

                    // Radius 3 * 2 = 6 around the caster; the marked unit is skipped because it
                    // was already stunned.
                    this.Caster.ParentLevel.ForEachEntity2D(delegate(Entities.BaseEntity entity)
                    {
                        var unit = entity as BaseUnit;

                        if (unit != null)
                            if (unit != this.Caster)
                                if (unit != this.currentMarkedUnit)
                                    if (!unit.IsDead)
                                        if (unit.Team != this.Caster.Team)
                                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                            {
                                                SkillHelper.ApplySmallKnockback(this.Caster, unit, true, false, this.Caster.Position);
                                                new InteruptionBuff(this.Caster, 1f, "", true).Activate(unit);
                                            }
                        return true;
                    }, this.Caster.Position, 3f * 2);

                    this.currentMarkedUnit = null;

                    this.dashForwardBuff.Deactivate();
                    this.damageReductionBuff.Deactivate();

                    this.isDashing = false;
                }
            }
            else if (this.target != null && this.IsActive)
            {
                if (this.targetEffect != null)
                {
                    this.targetEffect.Effect.Position = target.HeadBoneMatrix.Translation + Vector.UnitZ;
                }

                if (this.target.IsDead)
                {
                    // Clearing the target here stops the cooldown below from applying in the same
                    // Tick.
                    this.target = null; 
                }

                if (this.justThrownKnife && target != null)
                {
                    // This fixed 1 second cooldown is applied only once per throw, because
                    // justThrownKnife is reset right after.
                    this.RemainingCooldown = 1f;
                    this.justThrownKnife = false;
                }
            }
            else
            {
                if (this.targetEffect != null)
                {
                    this.targetEffect.Deactivate();
                    this.targetEffect = null;
                }
            }
        }

        public override bool Activate(Vector position, bool direct)
        {
            this.currentMarkedUnit = this.GetMarkedUnit();

            // The animation is chosen before the energy check, so it changes even when activation
            // fails.
            if (this.currentMarkedUnit == null)
                this.AnimationName = "LeftHandThrow";
            else
                this.AnimationName = "AttackE3";

            if (this.Caster.Energy >= this.EnergyCost)
            {
                // We can only get jumped at marked entities!
                if (this.currentMarkedUnit == null)
                {
                    // Find the best suited target
                    BaseUnit casterPlayer = this.Caster as BaseUnit;
                    // Fails without spending or throwing anything when the caster is not a
                    // BaseUnit.
                    if (casterPlayer == null)
                        return false;

                    // Players use their own AoERange selection, while other units also pass the
                    // player auto-select cone.
                    if (casterPlayer is Soulcraft.Entities.Units.Player.BasePlayer) (casterPlayer as BasePlayer).AutoEnemySelection(AoERange); else casterPlayer.AutoEnemySelection(AoERange, BasePlayer.AutoSelectUnitCone);
                    // Without a selected enemy, nothing is thrown and no energy is added.
                    if (casterPlayer.AutoAimTarget == null)
                        return false;

                    // Must run before the projectile is built, because the projectile flies along
                    // Caster.Direction, which this call turns toward the target.
                    this.UpdateUnitTarget(casterPlayer);
                    
                    this.Caster.IncreaseEnergy(EnergyCost * 0.5f);
                    // The knife starts one unit above the caster and travels up to AoERange.
                    MarkingModelProjectile projectile = new MarkingModelProjectile(this.Caster, this.Caster.Position + Vector.UnitZ, this.Caster.Direction, this.ProjectileSpeed, AoERange, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), 0.6f,
                        this.EffectName, this.knifeModel);
                    projectile.DeactiveTrailEffectOnHit = true;
                    projectile.Rotate = true;
                    projectile.RotationAmount = new Vector(-75f, 0f, 0f);
                    projectile.HitSoundName = this.SoundHitName;
                    this.Caster.ParentLevel.Add(projectile);

                    this.justThrownKnife = true;
                }
                else
                {
                    this.isDashing = true;

                    Vector delta = this.currentMarkedUnit.Position - this.Caster.Position;
                    delta.Normalize();

                    this.Caster.Unit.Direction = delta;
                    
                    this.dashForwardBuff = new DashForwardBuff(this.Caster.Unit, 0.9f, 30f);
                    this.dashForwardBuff.Activate(this.Caster.Unit);
                    this.damageReductionBuff = new DamageReductionBuff(this.Caster, 0.9f, 0.9f, "");
                    this.damageReductionBuff.Activate(this.Caster.Unit);
                    // Lets the caster pass through units while dashing; Tick makes the caster
                    // solid again on the hit or when the mark is lost.
                    this.Caster.Unit.IsSolid = false;
                }

                return base.Activate(this.Caster.Position, direct);
            }
            else
                return false;
        }

        /// <summary>
        /// Precondition: AutoAimTarget is not null, which Activate checks. The target is taken over
        /// and cleared on the caster so it is not reused, and the caster is turned to face it.
        /// </summary>
        private void UpdateUnitTarget(BaseUnit casterPlayer)
        {
            this.target = casterPlayer.AutoAimTarget;
            casterPlayer.AutoAimTarget = null;

            Vector delta = this.target.Position - casterPlayer.Position;
            delta.Normalize();

            casterPlayer.Direction = delta;
        }

        /// <summary>
        /// Ignores invisible units. A marked unit strictly inside AoERange becomes the result; a
        /// marked unit outside it loses its marks. Example: with AoERange 10, a unit at offset (8,
        /// 6) has a squared distance of 100, which is not below 100, so its mark is removed.
        /// </summary>
        private BaseUnit GetMarkedUnit()
        {
            BaseUnit newMarkedTarget = null;

            if (this.Caster.ParentLevel == null)
                return null;

            this.Caster.ParentLevel.ForEachEntity(delegate(Entities.BaseEntity entity)
            {
                BaseUnit unit = entity as BaseUnit;

                if (unit != null)
                    if (unit != this.Caster)
                        if (!unit.IsDead)
                            if (unit.Team != this.Caster.Team)
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                {
                                    if (unit.BuffProperties.Invisible == false)
                                    {
                                        bool hasMarkBuff = unit.ActiveBuffs.Any(modifier => modifier is MarkBuff);
                                        if (hasMarkBuff)
                                        {
                                            var distance = (unit.Position - Caster.Position).LengthSquared;
                                            if (distance < AoERange*AoERange)
                                            {
                                                newMarkedTarget = unit;
                                            }
                                            else
                                            {
                                                // remove mark if enemy has moved away too much
                                                foreach (var modifier in unit.ActiveBuffs)
                                                {
                                                    if (modifier is MarkBuff)
                                                    {
                                                        modifier.Deactivate();
                                                    }
                                                }
                                            }
                                            return true;
                                        }
                                    }
                                }
                return true;
            });
            return newMarkedTarget;
        }
        

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Preloads the trail effect and the "TripleCross" mesh that LoadResources uses for the
            // knife.
            data.AddEffect(EffectName, 6);
            data.AddMesh("TripleCross");
        }


        public override void LoadResources()
        {
            base.LoadResources();
            
            // The model is built only once per skill instance.
            if (knifeModel == null)
                knifeModel = new Delta.Rendering.Models.Model("TripleCross");
        }


        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Tuning values are read only in static mode; SaveToXml writes them in every mode.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                this.alternativeMaterialName = node.GetAttribute(AlternativeMaterialNameProperty);
                this.assassinationDamageMultiplier = float.Parse(node.GetAttribute(AssesinationDamageMultiplierProperty), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
        }


        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            var node = base.SaveToXml(parentNode, info);
            node.AddAttribute(AlternativeMaterialNameProperty, this.alternativeMaterialName);
            node.AddAttribute(AssesinationDamageMultiplierProperty, this.assassinationDamageMultiplier.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            
            return node;
        }
    }
}
