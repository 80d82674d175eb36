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
    /// Preserve keeps every member when the Android linker trims the build, since these skins are
    /// only reached through reflection or type lookups the linker cannot follow.
    /// </summary>
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class GladiatorSkin : BasePlayerSkin
    {
        /// <summary>
        /// Type.Gladiator is the id passed to the base skin, so it must stay unique among hero
        /// outfits.
        /// </summary>
        public GladiatorSkin() : base(Type.Gladiator)
        {
            titleText = "skin8";
            meshName = "AngelGladiatorMesh";
            materialName = "HeroGladiator";
            goldPrice = 950;

            // This outfit's bonus is a LastStandBuff with no Modifier set, so it runs on that
            // buff's own defaults.
            BuffList.Add(new LastStandBuff());
        }
    }
}
