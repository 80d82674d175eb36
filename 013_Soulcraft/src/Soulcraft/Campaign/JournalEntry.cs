using Delta.UserInterface.I18n;

namespace Soulcraft.Campaign
{
	/// <summary>
	/// A class that holds the data for one journal entry.
	/// </summary>
	public class JournalEntry
	{
		string localizationId;
		public string Text {
			// The text is looked up on every read, so it follows the current language; the default
			// constructor stores an empty id.
			get { return Localization.Get(localizationId); }
		}

		public JournalEntryType EntryType {
			get;
			private set;
		}


		public JournalEntry()
			: this("", JournalEntryType.Text)
		{
		}


		public JournalEntry(string entryId, JournalEntryType entryType)
		{
			localizationId = entryId;

			EntryType = entryType;
		}
	}
}
