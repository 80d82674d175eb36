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
    /// Preserve stops the Android linker from removing members of this type-looked-up skin.
    /// </summary>
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class VeteranSkin : BasePlayerSkin
    {
        /// <summary>
        /// Type.Veteran is this outfit's id and must not collide with another hero outfit.
        /// </summary>
        public VeteranSkin() : base(Type.Veteran)
        {
            titleText = "skin9";
            meshName = "AngelVeteranMesh";
            materialName = "HeroVeteran";
            // A price of zero means this outfit costs no coins, so a shop cannot rely on the price
            // alone to tell whether it was bought.
            goldPrice = 0;

            // Modifier 0.1f feeds ExtraExperienceBuff; how it scales experience is decided inside
            // that buff.
            BuffList.Add(new ExtraExperienceBuff() { Modifier = 0.1f });
        }
    }
}
