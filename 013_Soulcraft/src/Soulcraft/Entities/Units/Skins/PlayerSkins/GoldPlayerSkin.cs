/*
 * Gold player skin: it configures the title, mesh, material and price, and attaches a bonus gold
 * buff.
 */
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class GoldPlayerSkin : BasePlayerSkin
    {
        public GoldPlayerSkin() : base(Type.Gold)
        {
            titleText = "skin2";
            meshName = "AngelGoldMesh";
            materialName = "HeroGold";
            goldPrice = 260;

            // The initializer assigns Modifier after the buff's constructor runs, so it overrides
            // any value set there.
            BuffList.Add(new BonusGoldBuff() { Modifier = 5f });
        }
    }
}
