namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Gamemode of a button preview
    /// </summary>
    public enum GameType
    {
        /// <summary>
        /// The numeric values follow this order, starting at zero.
        /// </summary>
        Arena,
		Run,
		Hellgate,
        Defense,
        Boss
    }
}
