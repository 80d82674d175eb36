namespace Soulcraft.UI.Widgets.CreditsElements
{
    /// <summary>
    /// The credits element inaccordanace with its type
    /// </summary>
    public enum CreditsElementType
    {
        /// <summary>
        /// The order sets each value, starting at zero.
        /// </summary>
        Text,
        Title,
        Logo
    }
}
