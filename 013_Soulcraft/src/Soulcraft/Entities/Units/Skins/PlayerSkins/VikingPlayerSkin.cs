/*
 * Viking player skin: it sets display assets and price and adds a barbwire buff with Modifier
 * 0.6f.
 */
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class VikingPlayerSkin : BasePlayerSkin
    {
        /// <summary>
        /// It passes Type.Viking to BasePlayerSkin, and the buff is added only after the base
        /// constructor has run.
        /// </summary>
        public VikingPlayerSkin() : base(Type.Viking)
        {
            titleText = "skin4";
            meshName = "AngelVikingMesh";
            materialName = "HeroViking";
            goldPrice = 333;

            BuffList.Add(new BarbwireBuff() { Modifier = 0.6f });
        }
    }
}
