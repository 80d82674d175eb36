using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// String helpers: parsing, comparing and building the text formats the engine saves.
	/// </summary>
	public static class StringHelper
	{
		#region Constants
		private const string IsoDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
		private const char CsvSeparator = ',';
		private const char CsvRowSeparator = ';';
		#endregion

		#region Methods
		/// <summary>
		/// Case-insensitive equality; two nulls are equal.
		/// </summary>
		public static bool Compare(this string text, string otherText)
		{
			return string.Equals(text, otherText, StringComparison.OrdinalIgnoreCase);
		}

		public static bool StartsWith(string text, string start)
		{
			return text != null && start != null && text.StartsWith(start, StringComparison.Ordinal);
		}

		/// <summary>
		/// True when the text starts with any of the given starts.
		/// </summary>
		public static bool StartsWith(string text, string[] starts)
		{
			foreach (string start in starts)
			{
				if (StartsWith(text, start))
				{
					return true;
				}
			}
			return false;
		}

		public static bool EndsWith(string text, string end)
		{
			return text != null && end != null && text.EndsWith(end, StringComparison.Ordinal);
		}

		/// <summary>
		/// Class name without namespace and without the generic arity ("List`1" gives "List").
		/// </summary>
		public static string GetClassName(Type type)
		{
			string name = type.Name;
			int genericIndex = name.IndexOf('`');
			return genericIndex < 0 ? name : name.Substring(0, genericIndex);
		}

		/// <summary>
		/// UTF-8 bytes of the text, as sent over the network.
		/// </summary>
		public static byte[] StringToBytes(string text)
		{
			return Encoding.UTF8.GetBytes(text);
		}

		/// <summary>
		/// Splits at the separator and trims every part; empty parts are dropped.
		/// </summary>
		public static string[] SplitAndTrim(string text, string separator)
		{
			return text.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		}

		/// <summary>
		/// Joins the values with commas: { "a", "b" } gives "a,b".
		/// </summary>
		public static string ToCSV(string[] values)
		{
			return string.Join(CsvSeparator.ToString(), values);
		}

		/// <summary>
		/// Rows joined with ';', values in a row with ',': { { "a", "b" }, { "c" } } gives "a,b;c".
		/// </summary>
		public static string ToCSV(string[][] rows)
		{
			string[] lines = new string[rows.Length];
			for (int i = 0; i < rows.Length; i++)
			{
				lines[i] = ToCSV(rows[i]);
			}
			return string.Join(CsvRowSeparator.ToString(), lines);
		}

		/// <summary>
		/// Reverses ToCSV(string[]); an empty text gives no values.
		/// </summary>
		public static string[] FromCSV(string text)
		{
			return string.IsNullOrEmpty(text) ? new string[0] : text.Split(CsvSeparator);
		}

		/// <summary>
		/// Reverses ToCSV(string[][]); with trimValues spaces around the values are removed. An
		/// empty text gives null, as does ToCSV's empty text for no rows.
		/// </summary>
		public static string[][] ArrayFromCSV(string text, bool trimValues)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			string[] lines = text.Split(CsvRowSeparator);
			string[][] rows = new string[lines.Length][];
			for (int i = 0; i < lines.Length; i++)
			{
				rows[i] = lines[i].Split(CsvSeparator,
					trimValues ? StringSplitOptions.TrimEntries : StringSplitOptions.None);
			}
			return rows;
		}

		public static string WriteArrayData<T>(this IEnumerable<T> items)
		{
			return WriteArrayData(items, ", ");
		}

		/// <summary>
		/// The items as text, joined with the separator; null gives "".
		/// </summary>
		public static string WriteArrayData<T>(this IEnumerable<T> items, string separator)
		{
			return items == null ? "" : string.Join(separator, items);
		}

		/// <summary>
		/// Removes the digits at the end: "Fire12" gives "Fire".
		/// </summary>
		public static string RemoveNumbersAtEnd(this string text)
		{
			return text.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
		}

		/// <summary>
		/// A byte count for people to read: 512 gives "512 Bytes", 1536 gives "1.5 KB".
		/// </summary>
		public static string WriteKbMbGbNumber(this int bytes)
		{
			string[] units = { "Bytes", "KB", "MB", "GB" };
			double value = bytes;
			int unit = 0;
			while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
			{
				value /= 1024;
				unit++;
			}
			return value.ToString(unit == 0 ? "0" : "0.##", CultureInfo.InvariantCulture) + " " + units[unit];
		}

		/// <summary>
		/// The date as "yyyy-MM-dd HH:mm:ss", which GetDateFromString reads back.
		/// </summary>
		public static string GetIsoDateTime(this DateTime date)
		{
			return date.ToString(IsoDateTimeFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads a date written by GetIsoDateTime (or any invariant date); an unreadable text
		/// gives DateTime.MinValue.
		/// </summary>
		public static DateTime GetDateFromString(this string text)
		{
			DateTime date;
			if (DateTime.TryParseExact(text, IsoDateTimeFormat, CultureInfo.InvariantCulture,
				DateTimeStyles.None, out date) ||
				DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			{
				return date;
			}
			return DateTime.MinValue;
		}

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
