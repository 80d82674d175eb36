/*
 * Snail pet skin: it sets the title, mesh, material, price and animation name for the Snail type
 * and overrides Scale.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class SnailPetSkin : BasePetSkin
    {
        public override float Scale { get { return 1.2f; } }
        /// <summary>
        /// Type.Snail is 6 when cast, and with Scale 1.2 the menu scale is 0.8.
        /// </summary>
        public SnailPetSkin() : base(Type.Snail)
        {
            titleText = "pet5";
            meshName = "Snail";
            materialName = "PetSnail";
            goldPrice = 1450;

            HeadBoneName = ""; // Empty , no head position
            AnimationMetaNames = new string[] { "SnailPetSkinAnimationInfo" };
        }
    }
}
