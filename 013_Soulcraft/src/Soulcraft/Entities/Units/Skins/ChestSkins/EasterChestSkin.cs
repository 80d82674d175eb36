/*
 * Easter chest skin: it passes EasterChest (1) to the base, sets its mesh and animation name, and
 * overrides Scale.
 */
using Delta.Utilities;
using Delta.Utilities.Datatypes;


namespace Soulcraft.Entities.Units.Skins.ChestSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class EasterChestSkin : BaseChestSkin
    {
        /// <summary>
        /// This is a fixed override, while the default chest keeps the inherited Scale.
        /// </summary>
        public override float Scale { get { return 0.018f; } }
        public EasterChestSkin() : base((int)ChestSkinTypes.EasterChest)
        {
            meshName = "EasterChest";
            AnimationMetaNames = new string[] { "EasterChestSkinAnimationInfo" };
        }
    }
}
