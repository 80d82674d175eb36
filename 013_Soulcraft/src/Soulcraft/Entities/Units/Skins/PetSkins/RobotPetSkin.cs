/*
 * Robot pet skin: it sets the title, mesh, material, price and animation name for the Robot pet
 * type, with a Scale override.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class RobotPetSkin : BasePetSkin
    {
        /// <summary>
        /// The menu scale is 1.25 / 1.5 ≈ 0.83 and the preview scale is 1.25.
        /// </summary>
        public override float Scale { get { return 1.25f; } }
        /// <summary>
        /// Type.Robot becomes 4 in the base cast.
        /// </summary>
        public RobotPetSkin() : base(Type.Robot)
        {
            titleText = "pet4";
            meshName = "Robot";
            materialName = "PetRobot";
            goldPrice = 945;

            HeadBoneName = ""; // Empty , no head position
            AnimationMetaNames = new string[] { "RobotPetSkinAnimationInfo" };
        }
    }
}
