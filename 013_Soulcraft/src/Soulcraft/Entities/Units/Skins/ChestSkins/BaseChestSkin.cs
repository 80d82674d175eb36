/*
 * Abstract base for chest skins; it passes an integer type straight to BaseSkin.
 */
using Delta.Utilities;
using Delta.Utilities.Datatypes;


namespace Soulcraft.Entities.Units.Skins.ChestSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public abstract class BaseChestSkin : BaseSkin
    {
        public BaseChestSkin(int type) : base(type)
        {
        }

        /// <summary>
        /// Add new types here
        /// </summary>
        public enum ChestSkinTypes
        {
            /// <summary>
            /// DefaultChest is 0 and EasterChest is 1, so reordering the members changes the ints
            /// that subclasses pass.
            /// </summary>
            DefaultChest,
            EasterChest
        }
    }
}
