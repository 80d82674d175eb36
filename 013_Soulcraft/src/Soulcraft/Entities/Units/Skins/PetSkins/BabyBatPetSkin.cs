/*
 * Baby bat pet skin: it configures the Bat pet type with its title, mesh, material, price and
 * animation name.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class BabyBatPetSkin : BasePetSkin
    {
        /// <summary>
        /// BasePetSkin's constructor reads this override, so the menu model scales by 1.2 / 1.5 =
        /// 0.8 and the preview model by 1.2.
        /// </summary>
        public override float Scale { get { return 1.2f; } }

        public BabyBatPetSkin() : base(Type.Bat)
        {
            titleText = "pet9";
            meshName = "BabyBat";
            materialName = "PetBat";
            goldPrice = 40000;

            HeadBoneName = ""; // Empty , no head position
            AnimationMetaNames = new string[] { "BabyBatPetSkinAnimationInfo" };
        }
    }
}
