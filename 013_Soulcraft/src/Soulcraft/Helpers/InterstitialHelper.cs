/*
 * Builds the benefits text for the interstitial scene from three distinct localized entries chosen
 * at random.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Delta.Utilities.Helpers;

namespace Soulcraft.Helpers
{
	/// <summary>
	/// Helper class for interstitial actions.
	/// </summary>
	public static class InterstitialHelper
	{
		/// <summary>
		/// Total number of benefits.
		/// </summary>
		public const int NumberOfBenefits = 4;

		/// <summary>
		/// Returns the goldmember advantages that should be displayed on the interstitial scene.
		/// </summary>
		/// <returns>Advantages string.</returns>
		public static string GetGoldmemberAdvantages()
		{
			// Generate random fields
			List<int> randomFields = new List<int>();
			// Draws repeat until three different numbers are collected, and duplicates are
			// discarded. The loop therefore needs NumberOfBenefits to offer at least three
			// distinct values.
			while(randomFields.Count < 3)
			{
				int r = RandomHelper.RandomInt(NumberOfBenefits) + 1;
				if(!randomFields.Contains(r))
				{
					randomFields.Add(r);
				}
			}

			// Build string with random scores/items
			string stringRep = "";
			for(int i = 0; i < randomFields.Count; i++)
			{
				// In C#, "\\n" is the two characters backslash and n, not a newline. It follows
				// every entry, including the last one.
				stringRep += Delta.UserInterface.I18n.Localization.Get("popuptext_goldmember_advantage" + randomFields[i]) + "\\n";
			}
			return stringRep;
		}
	}
}
