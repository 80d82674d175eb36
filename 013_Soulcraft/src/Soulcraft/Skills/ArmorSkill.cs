using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills
{
	/// <summary>
	/// Base for active skills tied to the armor equipment slot.
	/// </summary>
	public abstract class ArmorSkill : ActiveSkill
	{
		public ArmorSkill () : this (TrackingType.Armor, "ArmorSkill", null, UnitRace.None)
		{
		}

		public ArmorSkill (BaseSkill.TrackingType trackingType, string name, BaseUnit setCaster, UnitRace playerType) : base (trackingType, name, setCaster, EquipmentType.Armor, playerType)
		{
		}
	}
}
