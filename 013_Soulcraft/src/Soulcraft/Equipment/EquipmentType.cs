namespace Soulcraft.Equipment
{
    /// <summary>
    /// Specifies the different equipment types.
    /// </summary>
    public enum EquipmentType
    {
        /// <summary>
        /// A weapon.
        /// </summary>
        Weapon = 0, 
        /// <summary>
        /// An amulet.
        /// </summary>
        Amulet = 1, 
        /// <summary>
        /// A pair of boots.
        /// </summary>
        Boots = 2, 
        /// <summary>
        /// An armor.
        /// </summary>
        Armor = 3,
        /// <summary>
        /// A helmet.
        /// </summary>
        Helmet = 4, 
        /// <summary>
        /// A secondary gem.
        /// </summary>
        SecondaryGem = 5, 
        /// <summary>
        /// A potion.
        /// </summary>
        Potion = 6,
        /// <summary>
        /// Not a valid equipment type.
        /// </summary>
        Invalid = 7
    }
}
