/*
 * Gladiator player skin: it sets the title, mesh, material and price, then adds one buff to the
 * inherited buff list.
 */
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class GladiatorSkin : BasePlayerSkin
    {
        public GladiatorSkin() : base(Type.Gladiator)
        {
            titleText = "skin8";
            meshName = "AngelGladiatorMesh";
            materialName = "HeroGladiator";
            goldPrice = 950;

            // No Modifier is set here, unlike the other player skins, so the buff keeps whatever
            // value its own construction gives.
            BuffList.Add(new LastStandBuff());
        }
    }
}
