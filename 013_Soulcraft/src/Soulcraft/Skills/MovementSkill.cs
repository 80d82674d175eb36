/*
 * Abstract base for movement skills that binds them to the Boots equipment slot; the parameterless
 * form uses Movement tracking, no caster and race None.
 */
using Soulcraft.Effects;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Delta.Utilities.Datatypes;
using Soulcraft.Equipment;

namespace Soulcraft.Skills
{
	public abstract class MovementSkill : ActiveSkill
	{
		public MovementSkill () : this (TrackingType.Movement, "MovementSkill", null, UnitRace.None)
		{
		}

		public MovementSkill (BaseSkill.TrackingType trackingType, string name, BaseUnit setCaster, UnitRace playerType) : base (trackingType, name, setCaster, EquipmentType.Boots, playerType)
		{
		}
	}
}
