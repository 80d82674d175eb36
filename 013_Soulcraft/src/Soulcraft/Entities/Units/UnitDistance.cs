using System.Collections.Generic;
using Delta.Rendering.Enums;

namespace Soulcraft.Entities.Units
{
    [Android.Runtime.Preserve(AllMembers = true)]
    /// <summary>
    /// Stores data about a units distance to another unit, and what the unit is.
    /// </summary>
    public class UnitDistance : IComparer<UnitDistance>
	{
		public BaseUnit Unit;
		public float Distance;

		public UnitDistance(BaseUnit unit, float distance)
		{
			Unit = unit;
			Distance = distance;
		}

		/// <summary>
		/// Sorts ascending, nearest unit first; equal distances compare as 0.
		/// </summary>
		public int Compare(UnitDistance x, UnitDistance y)
		{
			if (x.Distance > y.Distance)
			{
				return 1;
			}
			else if (x.Distance < y.Distance)
			{
				return -1;
			}
			return 0;
		}
	}
}
