
namespace Soulcraft.Engine.Achievements
{
    /// <summary>
    /// Specifies all achievements of soul craft.
    /// </summary>
    public enum SoulcraftAchievements
    {
        /// <summary>
        /// Defeate a special enemy
        /// </summary>
        Progress_Butcher,
        /// <summary>
        /// Boss and difficulty progress achievements follow Progress_Butcher in order; values are
        /// implicit, so the order fixes each number.
        /// </summary>
        Progress_Pyron,
        Progress_Shakkur,
        Progress_BroodMother,
        Progress_Seavus,
        Progress_Lyrruth,
        Progress_Shruthar,
        Progress_Toxurr,
        Progress_HardBoiled,
        Progress_HardHeroic,
        Progress_VeryHard,
        Progress_VeryHardHeroic,
        Progress_Insanity,
        Progress_InsaneHeroic,

        /// <summary>
        /// Reache a specific player level.
        /// </summary>
        Progress_Level5,
        /// <summary>
        /// Player level milestones continue the level series begun at Progress_Level5.
        /// </summary>
        Progress_Level10,
        Progress_Level20,
        Progress_Level35,
        Progress_Level50,

        /// <summary>
        /// Win the first fight.
        /// </summary>
        Progress_FirstBlood,

        /// <summary>
        /// Player souls.
        /// </summary>
        Player_Souls,
        /// <summary>
        /// Soul milestones; the numbers in the names give the thresholds.
        /// </summary>
        Player_Souls100K,
        Player_Souls500K,
        
        /// <summary>
        /// Player essences.
        /// </summary>
        Player_Essences,
        
        /// <summary>
        /// Player potion sum.
        /// </summary>
        Player_PotionCount,
        
        /// <summary>
        /// Player enemy kills.
        /// </summary>
        Player_Kills100,
        /// <summary>
        /// Kill milestones continue the series begun at Player_Kills100.
        /// </summary>
        Player_Kills500,
        Player_Kills1000,

        /// <summary>
        /// Crafting a new item.
        /// </summary>
        General_CraftItem,

        /// <summary>
        /// Fill all item slots with items
        /// </summary>
        General_FullSlots,

        /// <summary>
        /// Blue Items
        /// </summary>
        General_ItemsBlue,

        /// <summary>
        /// Purple Items
        /// </summary>
        General_ItemsPurple,

        /// <summary>
        /// Yellow Items
        /// </summary>
        General_ItemsYellow,

        /// <summary>
        /// Adopt a pet.
        /// </summary>
        General_AdoptPet,

        /// <summary>
        /// Use a skin.
        /// </summary>
        General_Skin,

        /// <summary>
        /// Revive yourself ingame.
        /// </summary>
        General_Revive,

        /// <summary>
        /// Claim a helter skelter chest.
        /// </summary>
        General_MysteryChest,

        /// <summary>
        /// Play a oldschool level.
        /// </summary>
        General_TimeTraveler,

        /// <summary>
        /// Targas
        /// </summary>
        General_Targas,

        /// <summary>
        /// Unequip new skill slots.
        /// </summary>
        General_3Skills,
        /// <summary>
        /// Skill slot milestones continue after General_3Skills; the numbers in the names give the
        /// counts.
        /// </summary>
        General_5Skills,
        General_10Skills,
        General_20Skills,

        /// <summary>
        /// Skill based achievements.
        /// </summary>
        Skill_ToxicPool,
        /// <summary>
        /// Continues the skill based achievements started by Skill_ToxicPool.
        /// </summary>
        Skill_Snapper,
        
        /// <summary>
        /// Multiplayer achievements; implicitly numbered after the skill entries.
        /// </summary>
        Multiplayer_OnFire,
        Multiplayer_Natural,
        Multiplayer_Enlightend,
        Multiplayer_Guarded,
        Multiplayer_Enchanted,
        Multiplayer_Godlike,
        /// <summary>
        /// Added at the end, apart from the other progress entries, so that existing values stay
        /// stable.
        /// </summary>
        Progress_Shockwing,
    }
}
