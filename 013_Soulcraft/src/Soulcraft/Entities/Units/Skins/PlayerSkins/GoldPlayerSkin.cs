using Delta.Utilities.Timing;
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Character.Animation;
using Soulcraft.Entities.Units.Hostile.Elite;
using Soulcraft.Entities.Units.Healables.Enemies.Hostile.Elite;
using Soulcraft.Entities.Units.NPCs.Mythic;
using Soulcraft.ProjectileSystem;
using Soulcraft.ProjectileSystem.ProjectileBodies.Arrows;
using Soulcraft.ProjectileSystem.ProjectileBodies.Misc;
using Soulcraft.ProjectileSystem.ProjectileBodies.FireballProjectiles;
using Soulcraft.Entities.Units.Healables.Players;
using Soulcraft.Entities.Explosions;
using Soulcraft.NodeSystem.Elements.Spawners.DynamicNodes;
using Soulcraft.Particles;
using Soulcraft.Entities.Units.Skins.CostomEffect;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Entities.Units.NPCs.Mythic.Dragons;
using Soulcraft.Entities.Units.Traps;
using Soulcraft.Entities.Units.Skins.PetSkins;

using System;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
    /// <summary>
    /// Preserve stops the Android linker from stripping members that are looked up by type rather
    /// than called directly.
    /// </summary>
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class GoldPlayerSkin : BasePlayerSkin
    {
        /// <summary>
        /// Type.Gold is the id handed to the base skin and must not clash with another hero outfit.
        /// </summary>
        public GoldPlayerSkin() : base(Type.Gold)
        {
            titleText = "skin2";
            meshName = "AngelGoldMesh";
            materialName = "HeroGold";
            // The price is in coins, the same unit the other skins use, so comparisons between
            // them hold.
            goldPrice = 260;

            // Modifier 5f is a raw factor read by BonusGoldBuff; its meaning as a percent or
            // multiplier lies in that buff.
            BuffList.Add(new BonusGoldBuff() { Modifier = 5f });
        }
    }
}
