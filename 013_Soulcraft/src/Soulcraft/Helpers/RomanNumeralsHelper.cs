/*
 * Converts between integers and Roman numerals using one lookup table ordered from largest value
 * to smallest. ToString walks the table greedily, and TryParse searches it for two-letter and
 * one-letter numerals. N stands for zero in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Helpers
{
	/// <summary>
	/// Using roman numerals isn't supported in newer .NET Frameworks.
	/// </summary>
	static class RomanNumeralsHelper
	{
		private class RomanInfo
		{
			public int Value { get; set; }
			public string Numerals { get; set; }
		}

		private static List<RomanInfo> lookup;

		static RomanNumeralsHelper()
		{
			// The table is built once in the static constructor. The descending order, with the
			// subtractive pairs placed between their neighbours, is what lets ToString emit the
			// largest numeral first.
			lookup = new List<RomanInfo>();
			lookup.Add(new RomanInfo() { Value = 1000, Numerals = "M" });
			lookup.Add(new RomanInfo() { Value = 900, Numerals = "CM" });
			lookup.Add(new RomanInfo() { Value = 500, Numerals = "D" });
			lookup.Add(new RomanInfo() { Value = 400, Numerals = "CD" });
			lookup.Add(new RomanInfo() { Value = 100, Numerals = "C" });
			lookup.Add(new RomanInfo() { Value = 90, Numerals = "XC" });
			lookup.Add(new RomanInfo() { Value = 50, Numerals = "L" });
			lookup.Add(new RomanInfo() { Value = 40, Numerals = "XL" });
			lookup.Add(new RomanInfo() { Value = 10, Numerals = "X" });
			lookup.Add(new RomanInfo() { Value = 9, Numerals = "IX" });
			lookup.Add(new RomanInfo() { Value = 5, Numerals = "V" });
			lookup.Add(new RomanInfo() { Value = 4, Numerals = "IV" });
			lookup.Add(new RomanInfo() { Value = 1, Numerals = "I" });
		}

		public static string ToString(int value)
		{
			if(value == 0)
			{
				return "N";
			}

			var sb = new StringBuilder();

			foreach(var item in lookup)
			{
				// The walk is greedy: 1994 takes M (994 left), CM (94 left), XC (4 left) and IV,
				// giving MCMXCIV. A negative value never enters the loop and yields an empty
				// string.
				while(value >= item.Value)
				{
					sb.Append(item.Numerals);
					value -= item.Value;
				}
			}

			return sb.ToString();
		}

		public static int Parse(string s)
		{
			int result;
			if(!TryParse(s, out result))
			{
				throw new ArgumentException();
			}

			return result;
		}

		public static bool TryParse(string s, out int result)
		{
			s = s.Trim().ToUpper();

			int pos = 0;
			result = 0;

			if(s.Length == 0)
			{
				return false;
			}

			if(s[pos] == 'N')
			{
				pos++;
			}

			// Parsing stops at the first inner whitespace and keeps what was read so far. Pairs
			// are tried before single letters, so CM reads as 900 rather than 100 + 1000. Known
			// numerals are summed without checking their order, so IIII gives 4.
			while(pos < s.Length && !Char.IsWhiteSpace(s[pos]))
			{
				RomanInfo numeral;

				if((s.Length - pos) >= 2)
				{
					var pair = s.Substring(pos, 2);
					numeral = lookup.Find(i => i.Numerals == pair);
					if(numeral != null)
					{
						result += numeral.Value;
						pos += 2;
						continue;
					}
				}

				var letter = s.Substring(pos, 1);
				numeral = lookup.Find(i => i.Numerals == letter);
				if(numeral != null)
				{
					result += numeral.Value;
					pos++;
				}
				else
				{
					return false;
				}
			}

			// A lone N leaves pos at 1 and returns true with 0. An unrecognised letter has already
			// returned false inside the loop.
			return (pos > 0);
		}
	}
}
