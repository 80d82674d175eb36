/*
 * Applies a bleed to a unit. Setup takes the caster's weapon damage as Modifier. Activate either
 * refreshes a bleed already on the target or attaches this one. While the buff is attached, Tick
 * deals physical damage whenever the half-second check fires. The strength multiplier is set only
 * through static-mode XML and Clone, so a bleed built from a template keeps its configured
 * strength.
 */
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
    public class BleedingBuff : BaseBuff
    {
        #region Xml Constants

        private const string StrengthProperty = "Strength";

        #endregion

        #region Fields

        private ActiveSkill castingSkill;
        private float strength;

        #endregion

        #region Constructors

        public BleedingBuff()
            : base("Bleed", null, 0, 0, "", true, SoulcraftLevel.EffectOffsetFromGround)
        {
            EffectOffset = Vector.UnitZ;

        }



        public BleedingBuff(BaseUnit setCaster, float setDuration, float setPercentage, string setEffectName, ActiveSkill setCastingSkill)
            : base("Bleed", setCaster, setDuration, setPercentage, setEffectName, true, Vector.Zero)
        {
            EffectOffset = Vector.UnitZ;
            castingSkill = setCastingSkill;
        }

        #endregion

        #region Setup

        public override void Setup(ActiveSkill skill, MeleeAttack meleeAttack, MeleeDamage meeleDamage)
        {
            base.Setup(skill, meleeAttack, meeleDamage);

            // Weapon damage is preferred. When it is zero and the caster has a unit, the unit's
            // own damage is used instead, so a caster without a weapon value still bleeds its
            // target.
            Modifier = skill.Caster.BuffProperties.WeaponDamage;
            if (Modifier == 0 && skill.Caster.Unit != null)
                Modifier = skill.Caster.Unit.Damage;

            castingSkill = skill;
            EffectName = "Bleed";
            Caster = skill.Caster;
        }

        /// <summary>
        /// Activates the attribute modifier on the passed unit.
        /// </summary>
        /// <param name="target">The target.</param>
        public override bool Activate(BaseUnit target)
        {
            // Only one bleed lives on a target. The first one found takes this buff's strength and
            // has its remaining time reset to Duration, and this instance is not attached.
            foreach (AttributeModifier buff in target.ActiveBuffs)
            {
                if (buff is BleedingBuff)
                {
                    ((BleedingBuff)buff).strength = strength;
                    ((BleedingBuff)buff).RemainingTime = Duration;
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

            // Each hit is Modifier * 0.5 * strength, so Modifier 40 with strength 2 gives 40
            // physical damage per check.
            if (Target != null && Time.CheckEvery(0.5f))
                Target.TakeDamage(Caster, new Damage(Caster.Level, Modifier * 0.5f * strength, castingSkill, castingSkill.ArmorModifiers, DamageType.Physical), false);
        }

        public override BaseBuff Clone()
        {
            BleedingBuff clone = base.Clone() as BleedingBuff;
            // The base clone does not know about strength, so it is copied here.
            clone.strength = strength;
            return clone;
        }

        #endregion

        #region Serialization

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Invariant culture keeps the decimal point a dot, so a file written under one
                // locale parses under another.
                node.AddAttribute(StrengthProperty, strength.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                strength = float.Parse(node.GetAttribute(StrengthProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion
    }
}
