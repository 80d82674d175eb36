using Delta.Rendering.Enums;

namespace Soulcraft.Entities.Units
{
    [Android.Runtime.Preserve(AllMembers = true)]
    /// <summary>
    /// Stores data about how much a unit is aggroing another, and what the unit is that is aggroed.
    /// </summary>
    public class UnitAggro
	{
		public BaseUnit Unit;
		public float Aggro;

		/// <summary>
		/// Higher Aggro means stronger interest in Unit.
		/// </summary>
		public UnitAggro(BaseUnit unit, float aggro)
		{
			Unit = unit;
			Aggro = aggro;
		}
	}
}
