/*
 * A ground-slam armor skill. Activate starts it at the caster's position and copies CastingDelay
 * into AttackAnimationDamageDelay. ActivateEffect adds camera zoom and shake, spawns the effect,
 * and pushes physics objects when HD physics is on. Tick counts the delay down. On each frame
 * where it is still positive and the remaining casting delay has run out, it stuns, damages,
 * knocks back and knocks up enemies within AoERange. StunDuration and ReducingPercentage are
 * copied from the default value object and saved to and loaded from XML in static mode.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units;
using Soulcraft.Entities;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Level;
using Soulcraft.AttributeModifiers;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Effects;
using Soulcraft.Helpers;
using Delta.PhysicsEngine;
using BralaVan;
using Soulcraft.Entities.Units.Player;
using Delta.Rendering.Cameras;
using BralaVan.Dynamic;
using Soulcraft.Controller;
using Delta.Rendering.Basics.Drawing;
using Delta.InputSystem;
using Delta.Rendering.Effects;
using Delta.InputSystem.Buttons;
using Delta.Rendering;

namespace Soulcraft.Skills.Shapes.Gladiator
{
    public class GladiatorArmorSkill : ArmorSkill
    {
        /// <summary>
        /// Attribute names shared by SaveToXml and LoadFromXml, so both must stay identical.
        /// </summary>
        const string ReducingPercentageProperty = "ReducingPercentage";
        const string StunDurationProperty = "StunDuration";

        /// <summary>
        /// Set from CastingDelay in Activate and counted down by Tick. The hit logic runs only
        /// while it is above zero.
        /// </summary>
        public float AttackAnimationDamageDelay { get; private set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Utility")]
        [System.ComponentModel.Description("The amount of slow the buff gives.")]
        public float ReducingPercentage { get; set; }

        [System.ComponentModel.Category("Utility")]
        [System.ComponentModel.Description("The duration of enemies stunned.")]
        [System.ComponentModel.Browsable(true)]
        public float StunDuration { get; set; }

        public GladiatorArmorSkill() : this(null)
        {
        }

        public GladiatorArmorSkill(BaseUnit setCaster)
            : base(TrackingType.Armor, "GladiatorArmorSkill", setCaster, UnitRace.Angel)
        {
            this.AnimationName = "HitGroundMotion";
            // If no default object exists, or it is not a GladiatorArmorSkill, both properties
            // keep their zero defaults.
            var instance = GameplayValues.GetDefaultValueObject(this.GetType().Name) as GladiatorArmorSkill;
            if (instance != null) {
                this.ReducingPercentage = instance.ReducingPercentage;
                this.StunDuration = instance.StunDuration;
            }
        }

        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(this.Caster.Position, direct)) {
                // IsActive is set explicitly after the base activation succeeds.
                this.AttackAnimationDamageDelay = this.CastingDelay;
                this.IsActive = true;
                return true;
            }
            return false;
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();

            float shakeMagnitude = 0.05f;
            SoulcraftLevel.AddZoom(this.Duration, 5.0f, shakeMagnitude, 0.95f);
            SoulcraftLevel.AddShake(0.5f, 0.5f, 2.0f);

            EditorEffect.Activate(this.EffectName, this.Caster.Position + SoulcraftLevel.EffectOffsetFromGround);

            // The physics explosion runs only when HD physics is enabled.
            if (Setup.HdPhysics) {
                Physics.ApplyExplosion(this.Caster.Position, 100.0f);
            }
        }

        public override void Tick()
        {
            base.Tick();

            // The hit block runs on each frame where this delay is still positive and the
            // remaining casting delay is at or below zero.
            if (this.AttackAnimationDamageDelay > 0.0f) {
                this.AttackAnimationDamageDelay -= Time.Delta;
                if (this.RemainingCastingDelay <= 0.0f) {
                    SoulcraftLevel parentLevel = this.Caster.ParentLevel;

                    parentLevel.ForEachEntity2D((BaseEntity entity) => {
                        BaseUnit otherUnit = entity as BaseUnit;
                        if (otherUnit == null) return true;// continue;
                        if (otherUnit == this.Caster) return true;// continue;
                        // Dead units, units that cannot be stunned and units on the caster's team
                        // are skipped before any effect is applied.
                        if (otherUnit.Health <= 0.0f) return true;// continue;
                        if (!otherUnit.Stunable) return true;// continue;
                        if (otherUnit.Team == this.Caster.Team) return true;// continue;

                        if (otherUnit.RecieveFriendlyFire || otherUnit.Team != UnitTeam.Neutral) {
                            // Tenacity shortens the stun. For example, a StunDuration of 2 with a
                            // Tenacity of 0.5 gives a 1 second stun, and a Tenacity of 1 gives
                            // none.
                            var buff = new StunningBuff(this.Caster, this.StunDuration * (1 - otherUnit.Tenacity), "Stun");
                            buff.Activate(otherUnit);

                            // Magical damage, scaled by the caster's level and the skill's armor
                            // modifiers.
                            otherUnit.TakeDamage(this.Caster, new Damage(this.Caster.Level, this.Damage, this, this.ArmorModifiers, DamageType.Magical), true);
                            SkillHelper.ApplyBigKnockback(this.Caster, otherUnit, false, true, Vector.Zero, false);
                            SkillHelper.ApplySmallKnockback(this.Caster, otherUnit, true, false, this.Caster.Position, false);
                            SkillHelper.ApplySmallKnockup(this.Caster, otherUnit);
                        }

                        return true;
                    }, this.Caster.Position, this.AoERange);
                }
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddEffect(this.EffectName, 1);
            // Preloads "Stun" because that effect name is passed to the StunningBuff above.
            data.AddEffect("Stun", 1);
        }

        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            var node = base.SaveToXml(parentNode, info);

            switch (info.Mode) {
                case Delta.Utilities.Xml.LoadSaveMode.StaticMode:
                    // Uses the invariant number format so the saved text does not depend on the
                    // machine's decimal separator, matching the parsing in LoadFromXml.
                    node.AddAttribute(GladiatorArmorSkill.ReducingPercentageProperty, this.ReducingPercentage.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                    node.AddAttribute(GladiatorArmorSkill.StunDurationProperty, this.StunDuration.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                    break;
            }

            return node;
        }

        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);

            switch (info.Mode) {
                case Delta.Utilities.Xml.LoadSaveMode.StaticMode:
                    // float.Parse throws if the stored text is not a number in the invariant
                    // format.
                    this.ReducingPercentage = float.Parse(node.GetAttribute(GladiatorArmorSkill.ReducingPercentageProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    this.StunDuration = float.Parse(node.GetAttribute(GladiatorArmorSkill.StunDurationProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    break;
            }
        }
    }
}
