/*
 * Easter rabbit pet skin, registered under the Bunny pet type, with its own title, mesh, material,
 * price, animation name and Scale.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class EasterRabbitSkin : BasePetSkin
    {
        /// <summary>
        /// The base constructor reads this value: the menu scale is 0.75 / 1.5 = 0.5 and the
        /// preview scale is 0.75.
        /// </summary>
        public override float Scale { get { return 0.75f; } }

        public EasterRabbitSkin() : base(Type.Bunny)
        {
            titleText = "pet8";
            meshName = "EasterRabbit";
            materialName = "PetRabbit";
            goldPrice = 833;

            HeadBoneName = ""; // Empty , no head position
            AnimationMetaNames = new string[] { "EasterRabbitSkinAnimationInfo" };
        }
    }
}
