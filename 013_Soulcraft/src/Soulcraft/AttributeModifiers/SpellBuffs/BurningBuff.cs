/*
 * Burns a unit, slowing it and dealing physical damage whenever the half-second check fires while
 * the buff is attached. Setup fills Modifier from the caster's weapon or unit damage and fixes the
 * damage fraction at 0.1 and the slowdown at 0.25. Activate refreshes a burn already on the target
 * instead of adding a second one. Damage and slowdown are copied by Clone and stored in
 * static-mode XML.
 */
using System;
using System.Globalization;
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    public class BurningBuff : BaseBuff
    {
        #region Xml Constants

        // Buff constants
        private const string DamageProperty = "Damage";
        private const string SlowdownProperty = "Slowdown";

        #endregion

        #region Fields

        private ActiveSkill castingSkill;

        // Buff properties
        private float damage;
        private float slowdown;

        #endregion

        #region Constructors

        public BurningBuff()
            : base("Bleed", null, 0, 0, "", true, SoulcraftLevel.EffectOffsetFromGround)
        {
            EffectOffset = Vector.UnitZ;
        }





        public BurningBuff(ICaster setCaster, float setDuration, float setPercentage, string setEffectName, ActiveSkill setCastingSkill)
            : base("Burning", setCaster, setDuration, setPercentage, setEffectName, true, Vector.Zero)
        {
            EffectOffset = Vector.UnitZ;
            castingSkill = setCastingSkill;
        }

        #endregion

        #region Optional properties

        /// <summary>
        /// Overrides only the damage fraction. Calling the skill-based Setup afterwards resets it
        /// to 0.1, so this must be called later to take effect.
        /// </summary>
        public void Setup(float damage)
        {
            this.damage = damage;
        }

        #endregion

        #region Setup

        public override void Setup(ActiveSkill skill, MeleeAttack meleeAttack, MeleeDamage meeleDamage)
        {
            base.Setup(skill, meleeAttack, meeleDamage);

            Modifier = skill.Caster.BuffProperties.WeaponDamage;
            if (Modifier == 0 && skill.Caster.Unit != null)
                Modifier = skill.Caster.Unit.Damage;

            // These fixed values replace whatever static-mode XML loaded into the fields.
            damage = 0.1f;
            slowdown = 0.25f;
            castingSkill = skill;
            EffectName = "Burn";
            Caster = skill.Caster;
        }

        /// <summary>
        /// Activates the attribute modifier on the passed unit.
        /// </summary>
        /// <param name="target">The target.</param>
        public override bool Activate(BaseUnit target)
        {
            // The first burn found on the target takes over this buff's slowdown and damage and
            // restarts at Duration. This instance is then not attached, and true is returned.
            foreach (AttributeModifier buff in target.ActiveBuffs)
            {
                if (buff is BurningBuff)
                {
                    ((BurningBuff)buff).slowdown = slowdown;
                    ((BurningBuff)buff).damage = damage;
                    ((BurningBuff)buff).RemainingTime = Duration;
                    return true;
                }
            }
            return base.Activate(target);
        }

        #endregion

        #region Buff Overrides

        public override void Tick()
        {
            base.Tick();

            if (Target != null)
            {
                // The stronger of the current reduction and this slowdown is kept, then scaled by
                // the target's tenacity: a current 0.1, slowdown 0.25 and tenacity 0.2 give 0.25 *
                // 0.8 = 0.2.
                Target.BuffProperties.MovementSpeedReduction = Math.Max(Target.BuffProperties.MovementSpeedReduction, slowdown) * (1 - Target.Tenacity);
                // Each hit is Modifier * damage, so weapon damage 50 with the default 0.1 deals 5.
                if (Time.CheckEvery(0.5f))
                    Target.TakeDamage(Caster, new Damage(Caster.Level, Modifier * damage, castingSkill, castingSkill.ArmorModifiers, DamageType.Physical), false);
            }
        }

        public override BaseBuff Clone()
        {
            BurningBuff clone = base.Clone() as BurningBuff;
            // The base clone does not copy subclass fields, so both are set here.
            clone.damage = damage;
            clone.slowdown = slowdown;

            return clone;
        }

        #endregion

        #region Serialization

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(DamageProperty, damage.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(SlowdownProperty, slowdown.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Both attributes are read with invariant culture to match how SaveToXml wrote
                // them.
                damage = float.Parse(node.GetAttribute(DamageProperty), CultureInfo.InvariantCulture.NumberFormat);
                slowdown = float.Parse(node.GetAttribute(SlowdownProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion
    }
}
