using System;
using System.Globalization;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// String helpers: parsing, comparing and building the text formats the engine saves.
	/// </summary>
	public static class StringHelper
	{
		#region Methods
		/// <summary>
		/// Parses "(1, 2.5, 3)" or "1, 2.5, 3" into its invariant-culture numbers; braces, commas
		/// and spaces separate. An unparsable number throws.
		/// </summary>
		internal static float[] SplitToFloats(string text)
		{
			string[] parts = text.Split(new[] { '(', ')', '{', '}', ',', ' ', ';' },
				StringSplitOptions.RemoveEmptyEntries);
			float[] values = new float[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				values[i] = Convert.ToSingle(parts[i], CultureInfo.InvariantCulture);
			}
			return values;
		}
		#endregion
	}
}
