namespace Soulcraft.Campaign
{
    /// <summary>
    /// Specifies the journal entry type of an specific entry.
    /// The different types of entries are handled differently.
    /// </summary>
    public enum JournalEntryType
    {
        /// <summary>
        /// Entry as big title.
        /// </summary>
        Title = 0,
        /// <summary>
        /// Entry as small title.
        /// </summary>
        Subtitle = 1,
        /// <summary>
        /// Entry as normal text line.
        /// </summary>
        Text = 2
    }
}
