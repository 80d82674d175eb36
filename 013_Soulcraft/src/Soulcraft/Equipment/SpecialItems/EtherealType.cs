namespace Soulcraft.Equipment.SpecialItems
{
    /// <summary>
    /// Specifies the different types of ethereal items.
    /// </summary>
    public enum EtherealType
    {
        /// <summary>
        /// Values start at one; zero matches no ethereal type.
        /// </summary>
        SwordOfSouls = 1,
        EtherealAmulet = 2,
        EtherealBoots = 3,
        EtherealArmor = 4,
        EtherealGem = 5
    }
}
