/*
 * Carries a life-steal strength. The strength is read from and written to XML only in static mode
 * and is copied on Clone. When Setup binds the buff to a skill, it copies the strength into
 * Modifier and takes the skill's caster. ApplyValues then sets LifeSteal to Modifier.
 */
using System.Globalization;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SkinBuffs
{
    public class LifeStealBuff : BaseBuff
    {
        private const string StrengthProperty = "Strength";
        private float strength;
        public LifeStealBuff()
            : base("Life steal", null, TargetType.SpellOnly)
        {
        }

        public override void Setup(ActiveSkill skill, MeleeAttack meleeAttack, MeleeDamage meeleDamage)
        {
            base.Setup(skill, meleeAttack, meeleDamage);
            // The stored strength only becomes active here, and skill.Caster is read directly, so
            // skill must not be null.
            Modifier = this.strength;
            Caster = skill.Caster;
        }

        public override void ApplyValues(BuffProperties properties)
        {
            // Assigns rather than adds, so LifeSteal is overwritten instead of summed with other
            // buffs.
            properties.LifeSteal = Modifier;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            data.AddEffect("BuffLifesteal", 1);
        }

        public override BaseBuff Clone()
        {
            LifeStealBuff buff = base.Clone() as LifeStealBuff;
            // strength is copied by hand so the clone keeps the configured value.
            buff.strength = this.strength;
            return buff;
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            // Only static mode writes Strength; other modes save only what the base writes.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Invariant formatting writes a '.' decimal separator, e.g. "0.25", which
                // LoadFromXml parses back the same way.
                node.AddAttribute(StrengthProperty, this.strength.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // float.Parse throws if the attribute text is not a valid invariant-culture
                // number.
                this.strength = float.Parse(node.GetAttribute(StrengthProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }
    }
}
