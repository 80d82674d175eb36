/*
 * Abstract base for magic skills that binds them to the Amulet equipment slot; the parameterless
 * form uses Magic tracking, no caster and race None.
 */
using Soulcraft.Effects;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Delta.Utilities.Datatypes;
using Soulcraft.Equipment;
using Soulcraft.Skills;

namespace Soulcraft.Skills
{
	public abstract class MagicSkill : ActiveSkill
	{
		public MagicSkill () : this (TrackingType.Magic, "MagicSkill", null, UnitRace.None)
		{
		}

		public MagicSkill (BaseSkill.TrackingType trackingType, string name, BaseUnit setCaster, UnitRace playerType) : base (trackingType, name, setCaster, EquipmentType.Amulet, playerType)
		{
		}
	}
}
