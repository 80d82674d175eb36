/*
 * Gift pet skin using the Present mesh, with a larger Scale and a menu effect override.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class GiftPetSkin : BasePetSkin
    {
        /// <summary>
        /// The base constructor gives a menu scale of 1.75 / 1.5 ≈ 1.17 and a preview scale of
        /// 1.75.
        /// </summary>
        public override float Scale { get { return 1.75f; } }
        /// <summary>
        /// This replaces the inherited effect name, as the reindeer pet and Santa skin also do.
        /// </summary>
        public override string EffectName { get { return "MenuSnow"; } }

        public GiftPetSkin() : base(Type.Gift)
        {
            titleText = "pet7";
            meshName = "Present";
            materialName = "PetPresent";
            goldPrice = 833;

            HeadBoneName = ""; // Empty , no head position
            AnimationMetaNames = new string[] { "GiftPetSkinAnimationInfo" };
        }
    }
}
