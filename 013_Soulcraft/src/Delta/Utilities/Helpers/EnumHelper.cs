using System;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// Enum helpers: counting, listing, parsing and flag checks.
	/// </summary>
	public static class EnumHelper
	{
		#region Methods
		/// <summary>
		/// Number of values the enum declares.
		/// </summary>
		public static int GetCount<T>() where T : struct, Enum
		{
			return Enum.GetValues(typeof(T)).Length;
		}

		/// <summary>
		/// Number of values of the enum type that the given value belongs to.
		/// </summary>
		public static int GetCount(Enum anyValue)
		{
			return Enum.GetValues(anyValue.GetType()).Length;
		}

		public static T[] GetValues<T>() where T : struct, Enum
		{
			return (T[])Enum.GetValues(typeof(T));
		}

		/// <summary>
		/// Parses the name (case ignored) or number of an enum value. An unknown text logs a
		/// warning and gives the default value.
		/// </summary>
		public static T ToEnum<T>(this string text) where T : struct, Enum
		{
			T value;
			if (text != null && Enum.TryParse(text.Trim(), true, out value))
			{
				return value;
			}
			Log.Warning("'" + text + "' is no " + typeof(T).Name + " value, using " + default(T), false);
			return default(T);
		}

		public static int ToInt(this Enum value)
		{
			return Convert.ToInt32(value);
		}

		/// <summary>
		/// True when all bits of flag are set in value.
		/// </summary>
		public static bool IsFlagSet(this Enum value, Enum flag)
		{
			long flagBits = Convert.ToInt64(flag);
			return (Convert.ToInt64(value) & flagBits) == flagBits;
		}
		#endregion
	}
}
