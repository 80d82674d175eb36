namespace Soulcraft.Skills.Shapes
{
    #region network command#
    /// <summary>
    /// These IDs are used to identify the skins in the unitLoaders.
    /// </summary>
    public enum SkinId : byte
    {
        /// <summary>
        /// Stored as a byte and cast from shape ids in the tiles, where the name is used to build
        /// material names like "Hero&lt;Name&gt;Face". Renaming a value changes those names.
        /// </summary>
        Basic               = 0,
        Bro                 = 1,
        Crystal             = 2,
        Gold                = 3,
        Santa               = 4,
        Thief               = 5,
        Viking              = 6,
        Gladiator           = 7,
        Veteran             = 8,
        SwiftWing           = 9
    }
    #endregion network command
}
