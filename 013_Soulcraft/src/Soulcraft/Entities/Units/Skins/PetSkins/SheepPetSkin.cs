/*
 * Sheep pet skin: it configures the Sheep pet type's title, mesh, material, price and animation
 * name, with a Scale override.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class SheepPetSkin : BasePetSkin
    {
        /// <summary>
        /// This gives a menu scale of 1.2 / 1.5 = 0.8, the same as the baby bat.
        /// </summary>
        public override float Scale { get { return 1.2f; } }
        public SheepPetSkin() : base(Type.Sheep)
        {
            titleText = "pet2";
            meshName = "Sheep";
            materialName = "PetSheep";
            goldPrice = 720;

            HeadBoneName = ""; // Empty , no head position
            AnimationMetaNames = new string[] { "SheepPetSkinAnimationInfo" };
        }
    }
}
