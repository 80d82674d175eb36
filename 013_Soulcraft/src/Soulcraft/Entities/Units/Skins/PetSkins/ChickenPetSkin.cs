/*
 * Chicken pet skin: it sets the title, mesh, material, price and animation name for the Chicken
 * pet type and keeps the base Scale of 1.5.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class ChickenPetSkin : BasePetSkin
    {
        /// <summary>
        /// Type.Chicken is cast to 1 in BasePetSkin.
        /// </summary>
        public ChickenPetSkin() : base(Type.Chicken)
        {
            titleText = "pet1";
            meshName = "Chicken";
            materialName = "PetChicken";
            goldPrice = 550;

            HeadBoneName = ""; // Empty , no head position
            AnimationMetaNames = new string[] { "ChickenPetSkinAnimationInfo" };
        }
    }
}
