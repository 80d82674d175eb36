// Stands in for the Android host: java.util, answering from this machine's settings.
using System.Globalization;

namespace Java.Util
{
	public sealed class Locale : Java.Lang.Object
	{
		private Locale(string language)
		{
			Language = language;
		}

		/// <summary>
		/// The user's locale: the current culture of this process.
		/// </summary>
		public static Locale Default
		{
			get
			{
				string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
				return new Locale(language == "iv" ? "en" : language);
			}
		}

		public string Language { get; }
	}
}
