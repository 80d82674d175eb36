/*
 * Baby raptor pet skin: it sets the title, mesh, material, price and animation name for the Raptor
 * pet type.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class BabyRaptorPetSkin : BasePetSkin
    {
        /// <summary>
        /// There is no Scale override, so the base 1.5 applies: the menu scale is 1.5 / 1.5 = 1 and
        /// the preview scale is 1.5.
        /// </summary>
        public BabyRaptorPetSkin() : base(Type.Raptor)
        {
            titleText = "pet3";
            meshName = "BabyRaptor";
            materialName = "PetBabyRaptor";
            goldPrice = 1990;

            HeadBoneName = ""; // Empty , no head position
            AnimationMetaNames = new string[] { "BabyRaptorPetSkinAnimationInfo" };
        }
    }
}
