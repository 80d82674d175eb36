namespace Soulcraft.UI
{
    /// <summary>
    /// Represents the different types of pet suggestions.
    /// </summary>
    public enum SuggestionType
    {
        /// <summary>
        /// An undefined reward type.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The basic reward type.
        /// </summary>
        Basic = 1,

        /// <summary>
        /// The advanced reward type.
        /// </summary>
        Advanced = 2,
        /// <summary>
        /// Premium is the highest suggestion tier, at value three.
        /// </summary>
        Premium = 3
    }
}
