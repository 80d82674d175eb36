/*
 * Level caps derived from a base of 100: enemies 90, players 80, items 100.
 */
namespace Soulcraft.Helpers
{
	public class MaxLevel
	{
		public const int Array = 100;
		public const int Enemy = Array - 10;
		public const int Player = Array - 20;
		public const int Item = Array;
	}
}
