/*
 * Veteran player skin: it sets the title, mesh, material and a gold price of zero, and adds an
 * extra experience buff.
 */
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class VeteranSkin : BasePlayerSkin
    {
        public VeteranSkin() : base(Type.Veteran)
        {
            titleText = "skin9";
            meshName = "AngelVeteranMesh";
            materialName = "HeroVeteran";
            goldPrice = 0;

            // Modifier is set to 0.1f through the initializer.
            BuffList.Add(new ExtraExperienceBuff() { Modifier = 0.1f });
        }
    }
}
