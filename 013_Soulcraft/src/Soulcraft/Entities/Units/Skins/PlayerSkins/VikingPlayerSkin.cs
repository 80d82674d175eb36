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
    /// Preserve keeps every member when Android linking trims code reached only by type.
    /// </summary>
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class VikingPlayerSkin : BasePlayerSkin
    {
        /// <summary>
        /// Type.Viking is the id passed to the base skin and must stay distinct.
        /// </summary>
        public VikingPlayerSkin() : base(Type.Viking)
        {
            titleText = "skin4";
            meshName = "AngelVikingMesh";
            materialName = "HeroViking";
            goldPrice = 333;

            // Modifier 0.6f tunes BarbwireBuff; what it scales is defined in that buff, not here.
            BuffList.Add(new BarbwireBuff() { Modifier = 0.6f });
        }
    }
}
