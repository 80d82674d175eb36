/*
 * Santa player skin: it configures display assets and price, replaces the menu effect name and
 * adds a drop reward buff.
 */
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class SantaPlayerSkin : BasePlayerSkin
    {
        public override string EffectName { get { return "MenuSnow"; } }

        public SantaPlayerSkin() : base(Type.Santa)
        {
            titleText = "skin7";
            meshName = "AngelSantaMesh";
            materialName = "HeroSanta";
            goldPrice = 890;

            // Modifier 5f is set through the initializer after construction, as on the gold skin.
            BuffList.Add(new DropRewardBuff() { Modifier = 5f });
        }
    }
}
