using System;
using System.Text;

namespace Delta.Utilities.Tracker
{
	/// <summary>
	/// Builds the query strings of tracker events as key=value pairs joined by '&amp;'.
	/// </summary>
	public static class EventHelper
	{
		/// <summary>
		/// Appends one pair, escaped as the Event's own pairs are; withPrefix puts '&amp;' before it,
		/// so only the first pair goes without.
		/// </summary>
		public static void AppendData(StringBuilder builder, string key, string val, bool withPrefix)
		{
			if (withPrefix)
				builder.Append("&");
			builder.Append(Uri.EscapeUriString(key));
			builder.Append("=");
			builder.Append(Uri.EscapeUriString(val ?? ""));
		}
	}
}
