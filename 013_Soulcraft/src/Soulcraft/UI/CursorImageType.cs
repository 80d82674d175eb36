namespace Soulcraft.UI
{
    /// <summary>
    /// Specifies the different cursor image types.
    /// </summary>
    public enum CursorImageType
    {
        /// <summary>
        /// A default cursor.
        /// </summary>
        Default, 
        /// <summary>
        /// A cursor for attacks.
        /// </summary>
        Attack, 
        /// <summary>
        /// A cursor for magic skills.
        /// </summary>
        Magic, 
        /// <summary>
        /// A cursor with movement symbol.
        /// </summary>
        Move
    }
}
