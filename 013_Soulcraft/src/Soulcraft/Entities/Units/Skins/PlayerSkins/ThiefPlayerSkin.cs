/*
 * Thief player skin: it sets display assets and price and adds a life steal buff.
 */
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class ThiefPlayerSkin : BasePlayerSkin
    {
        public ThiefPlayerSkin() : base(Type.Thief)
        {
            titleText = "skin5";
            meshName = "AngelHolyKnightMesh";
            materialName = "HeroThief";
            goldPrice = 1990;

            // The initializer sets Modifier to 0.1f after the LifeStealBuff constructor runs.
            BuffList.Add(new LifeStealBuff() { Modifier = 0.1f });
        }
    }
}
