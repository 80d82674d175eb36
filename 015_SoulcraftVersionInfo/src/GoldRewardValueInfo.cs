/*
 * Holds the fixed gold amounts the game hands out and derives their total. RewardValues is a list
 * of tables, each a list of amounts. TotalRewardGold adds InitialGold to every amount in every
 * table, doubles the sum and caches it on first read.
 */
using System.Collections.Generic;
using Delta.Utilities.Datatypes.AntiHack;

namespace SoulcraftVersionInfo
{
	/// <summary>
	/// Container class for static reward values.
	/// </summary>
	public static class GoldRewardValueInfo
	{
		public static readonly SecureLong InitialGold = new SecureLong(16);
		/// <summary>
		/// List<TableIndex<ValueIndex>>
		/// </summary>
		public static readonly List<List<SecureLong>> RewardValues = new List<List<SecureLong>>
		{
			new List<SecureLong>{15, 25, 50, 60, 75, 100, 115, 130, 150, 160, 170, 180, 200, 250, 300, 350, 400, 450, 500, 550, 600, 750},
			new List<SecureLong>{50, 75, 100, 125, 150, 165, 175, 200, 250, 300, 350, 400, 450, 500, 550, 600, 750},
			new List<SecureLong>{3, 5, 10, 15, 25, 50, 75, 100, 125, 150, 175, 200, 225, 250, 275},
			new List<SecureLong>{10, 13, 15, 18, 20, 23, 25, 30, 40, 50, 60, 75, 100, 125, 150, 200, 250},
			new List<SecureLong>{25},
			new List<SecureLong>{25},
			new List<SecureLong>{25},
			new List<SecureLong>{50},
			new List<SecureLong>{10,10,10},
			new List<SecureLong>{20},
			new List<SecureLong>{15}
		};

		/// <summary>
		/// Null until TotalRewardGold is first read; edits to the RewardValues lists after that are
		/// not reflected in the total.
		/// </summary>
		static long? totalRewardGold;
		public static long TotalRewardGold
		{
			get
			{
				if (totalRewardGold == null)
				{
					long totalGold = (long)InitialGold;
					for (int i = 0; i < RewardValues.Count; i++)
					{
						List<SecureLong> rewardTable = RewardValues[i];
						foreach (SecureLong reward in rewardTable)
						{
							totalGold += (long)reward;
						}
					}
					// The doubling covers the starting gold too: with InitialGold 16 and one table
					// {10, 10, 10}, this gives (16 + 30) * 2 = 92.
					totalRewardGold = totalGold * 2;
				}
				return totalRewardGold.Value;
			}
		}
	}
}
