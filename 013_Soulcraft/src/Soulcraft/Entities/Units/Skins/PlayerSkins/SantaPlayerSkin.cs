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
    /// Preserve keeps members alive under Android linking, including the EffectName override read
    /// only through the base type.
    /// </summary>
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class SantaPlayerSkin : BasePlayerSkin
    {
        /// <summary>
        /// The menu shows the "MenuSnow" effect for this outfit; the Gift and Reindeer pets return
        /// the same effect name.
        /// </summary>
        public override string EffectName { get { return "MenuSnow"; } }

        /// <summary>
        /// Type.Santa is this outfit's id in the base skin and must stay distinct.
        /// </summary>
        public SantaPlayerSkin() : base(Type.Santa)
        {
            titleText = "skin7";
            meshName = "AngelSantaMesh";
            materialName = "HeroSanta";
            goldPrice = 890;

            // DropRewardBuff gets Modifier 5f, the same number the Gold outfit gives its gold
            // buff.
            BuffList.Add(new DropRewardBuff() { Modifier = 5f });
        }
    }
}
