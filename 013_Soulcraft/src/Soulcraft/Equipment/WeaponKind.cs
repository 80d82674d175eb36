namespace Soulcraft.Equipment
{
    /// <summary>
    /// Specifies the different weapon kinds.
    /// </summary>
    public enum WeaponKind
    {
        /// <summary>
        /// An axe weapon kind.
        /// </summary>
        Axe = 0, 
        /// <summary>
        /// A hammer weapon kind.
        /// </summary>
        Hammer = 1, 
        /// <summary>
        /// A sword weapon kind.
        /// </summary>
        Sword = 2
    } 
}
