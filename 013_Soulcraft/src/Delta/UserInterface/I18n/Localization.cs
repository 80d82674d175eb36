namespace Delta.UserInterface.I18n
{
	/// <summary>
	/// Entry point for localized texts. The game sets Instance to its current language.
	/// </summary>
	public static class Localization
	{
		/// <summary>
		/// The language that answers the lookups. While none is set, identifiers are returned as
		/// they are.
		/// </summary>
		public static ILocalization Instance { get; set; }

		/// <summary>
		/// Gets the text for the given identifier with its placeholders filled by args.
		/// </summary>
		public static string Get(string identifier, params string[] args)
		{
			if (Instance == null)
			{
				return identifier;
			}

			return Instance.GetText(identifier, args);
		}
	}
}
