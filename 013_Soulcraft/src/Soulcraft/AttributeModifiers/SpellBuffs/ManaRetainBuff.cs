/*
 * On activation, refunds the caster energy equal to Modifier times the caster's maximum energy, so
 * Modifier is a fraction. For example, 0.2 with a maximum of 500 gives 100. Modifier is loaded
 * from and saved to the Percental attribute in static-mode XML and is copied on Clone. Setup takes
 * the caster from the skill.
 */
using System.Globalization;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
	public class ManaRetainBuff : BaseBuff
	{
		private const string PercentalProperty = "Percental";
		public ManaRetainBuff()
			: this(null)
		{
		}

		public ManaRetainBuff(BaseUnit setCaster) : base("Mana retain", setCaster, TargetType.SpellOnly)
        {
			Name = "buff_manaretain";
			Description = "buff_manaretain_desc";
		}

		public override void Setup(ActiveSkill skill, MeleeAttack meleeAttack, MeleeDamage meeleDamage)
		{
			base.Setup(skill, meleeAttack, meeleDamage);
			// Activate reads Caster, so it must be set before activation; the parameterless
			// constructor leaves it null.
			Caster = skill.Caster;
		}

		public override bool Activate(BaseUnit target)
		{
			if (base.Activate(target))
			{
				// The energy goes to the caster, not the target, and only after the base accepts
				// the activation.
				Caster.IncreaseEnergy(Modifier * Caster.MaxEnergy);
				return true;
			}
			return false;
		}
		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml(parentNode, info);
			// Only static mode writes Percental; other modes save only what the base writes.
			if (info.Mode == LoadSaveMode.StaticMode)
			{
				node.AddAttribute(PercentalProperty, Modifier.ToString(CultureInfo.InvariantCulture.NumberFormat));
			}
			return node;
		}
		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);
			if (info.Mode == LoadSaveMode.StaticMode)
			{
				// Parsed with invariant culture to match SaveToXml; text that is not a number
				// makes float.Parse throw.
				Modifier = float.Parse(node.GetAttribute(PercentalProperty, false), CultureInfo.InvariantCulture.NumberFormat);
			}
		}
		public override BaseBuff Clone()
		{
			ManaRetainBuff buff = base.Clone() as ManaRetainBuff;
			buff.Modifier = Modifier;
			return buff;
		}
	}
}
