/*
 * Reindeer pet skin using the Deer mesh, with a smaller Scale and a menu effect override.
 */
using Delta.Utilities.Datatypes;

using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class ReindeerPetSkin : BasePetSkin
    {
        /// <summary>
        /// This halves the menu model, since BasePetSkin's constructor computes 0.75 / 1.5 = 0.5.
        /// </summary>
        public override float Scale { get { return 0.75f; } }
        public override string EffectName { get { return "MenuSnow"; } }

        /// <summary>
        /// It passes Type.Reindeer, which BasePetSkin casts to 3 for BaseSkin.
        /// </summary>
        public ReindeerPetSkin() : base(Type.Reindeer)
        {
            titleText = "pet6";
            meshName = "Deer";
            materialName = "PetReindeer";
            goldPrice = 833;

            HeadBoneName = ""; // Empty , no head position
            AnimationMetaNames = new string[] { "ReindeerPetSkinAnimationInfo" };
        }
    }
}
