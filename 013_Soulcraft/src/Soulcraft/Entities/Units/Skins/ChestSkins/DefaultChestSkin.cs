/*
 * Default chest skin: it passes ChestSkinTypes.DefaultChest (0) to the base and sets only its mesh
 * and one animation metadata name.
 */
using Delta.Utilities;
using Delta.Utilities.Datatypes;


namespace Soulcraft.Entities.Units.Skins.ChestSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class DefaultChestSkin : BaseChestSkin
    {
        public DefaultChestSkin() : base((int)ChestSkinTypes.DefaultChest) { 
            meshName = "Chest" ;
            AnimationMetaNames = new string[] { "DefaultChestSkinAnimationInfo" };
        }
    }
}
