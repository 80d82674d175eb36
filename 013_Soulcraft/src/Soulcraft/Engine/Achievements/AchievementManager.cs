using System;
using System.Collections.Generic;
using Delta.Utilities.Achievements;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Engine.Achievements
{
    /// <summary>
    /// Keeps the achievement APIs of this platform and reports the player's progress to the active
    /// one. The checks are called where the progress changes (souls, essences, levels, kills,
    /// items, skills, skins and pets).
    /// </summary>
    public static class AchievementManager
    {
        #region ----- Private Variables -----
        /// <summary>
        /// The APIs that were added and exist on this platform.
        /// </summary>
        private static readonly Dictionary<AchievementAPIType, IAchievement> apis =
            new Dictionary<AchievementAPIType, IAchievement>();

        /// <summary>
        /// The API the checks report to; null while none is active.
        /// </summary>
        private static IAchievement activeAPI;

        /// <summary>
        /// Player levels of the level achievements, in the order of LevelAchievements.
        /// </summary>
        private static readonly int[] AchievementLevels = { 5, 10, 20, 35, 50 };
        private static readonly SoulcraftAchievements[] LevelAchievements =
        {
            SoulcraftAchievements.Progress_Level5,
            SoulcraftAchievements.Progress_Level10,
            SoulcraftAchievements.Progress_Level20,
            SoulcraftAchievements.Progress_Level35,
            SoulcraftAchievements.Progress_Level50,
        };

        private static readonly long[] AchievementKills = { 100, 500, 1000 };
        private static readonly SoulcraftAchievements[] KillAchievements =
        {
            SoulcraftAchievements.Player_Kills100,
            SoulcraftAchievements.Player_Kills500,
            SoulcraftAchievements.Player_Kills1000,
        };

        private static readonly long[] AchievementSouls = { 1, 100000, 500000 };
        private static readonly SoulcraftAchievements[] SoulAchievements =
        {
            SoulcraftAchievements.Player_Souls,
            SoulcraftAchievements.Player_Souls100K,
            SoulcraftAchievements.Player_Souls500K,
        };

        private static readonly int[] AchievementSkills = { 3, 5, 10, 20 };
        private static readonly SoulcraftAchievements[] SkillAchievements =
        {
            SoulcraftAchievements.General_3Skills,
            SoulcraftAchievements.General_5Skills,
            SoulcraftAchievements.General_10Skills,
            SoulcraftAchievements.General_20Skills,
        };
        #endregion

        #region ----- APIs -----
        /// <summary>
        /// Adds the API of the given type if this platform has it: the game's own API and Google
        /// Play Games; the other store APIs (Amazon, Apple) belong to their devices.
        /// </summary>
        public static void AddAPI(AchievementAPIType type)
        {
            if (apis.ContainsKey(type))
            {
                return;
            }

            if (type == AchievementAPIType.SoulCraft)
            {
                apis.Add(type, new SoulcraftAchievement());
            }
            else if (type == AchievementAPIType.Google)
            {
                apis.Add(type, new GoogleAchievement());
            }
        }

        /// <summary>
        /// Makes the API of the given type the one the checks report to. A type that was not added
        /// leaves no API active.
        /// </summary>
        public static void SetActiveAPI(AchievementAPIType type)
        {
            IAchievement api;
            activeAPI = apis.TryGetValue(type, out api) ? api : null;
        }

        /// <summary>
        /// The types of the APIs that were added.
        /// </summary>
        public static List<AchievementAPIType> GetAvailableAchievementAPITypes()
        {
            return new List<AchievementAPIType>(apis.Keys);
        }

        /// <summary>
        /// True if there is an API whose achievements the player can look at.
        /// </summary>
        public static bool AchievementPageRequired()
        {
            return apis.Count > 0;
        }

        public static void ShowAchievementOverlay()
        {
            if (activeAPI != null)
            {
                activeAPI.ShowAchievementOverlay();
            }
        }

        public static void ShowLeaderboardOverlay(string leaderboardId)
        {
            if (activeAPI != null)
            {
                activeAPI.ShowLeaderboardOverlay(leaderboardId);
            }
        }
        #endregion

        #region ----- Checks -----
        public static void CheckPlayerSoulsAchievements()
        {
            BasePlayer player = CurrentPlayer;
            if (player != null)
            {
                UpdateSeries(SoulAchievements, AchievementSouls, (long)player.CollectedSouls);
            }
        }

        public static void CheckPlayerEsseencesAchievements()
        {
            BasePlayer player = CurrentPlayer;
            if (player != null && (long)player.CollectedEssences > 0)
            {
                Unlock(SoulcraftAchievements.Player_Essences);
            }
        }

        public static void CheckPlayerPotionAchievements()
        {
            BasePlayer player = CurrentPlayer;
            if (player != null && player.UsedPotions > 0)
            {
                Unlock(SoulcraftAchievements.Player_PotionCount);
            }
        }

        public static void CheckPlayerLevelUpAchievements()
        {
            BasePlayer player = CurrentPlayer;
            if (player != null)
            {
                CheckLevel(player);
            }
        }

        public static void CheckReviveAchievements()
        {
            Unlock(SoulcraftAchievements.General_Revive);
        }

        /// <summary>
        /// Counts a kill by the player: the kill series, and the progress achievement named after
        /// the killed enemy, for example Progress_Shockwing for a ShockWingBoss.
        /// </summary>
        public static void CheckEnemyKillAchievements(BaseUnit killedUnit, BaseUnit killer)
        {
            BasePlayer player = killer as BasePlayer;
            if (player == null || killedUnit == null)
            {
                return;
            }

            UpdateSeries(KillAchievements, AchievementKills, player.KilledEnemies);

            string unitName = killedUnit.GetType().Name;
            foreach (SoulcraftAchievements achievement in Enum.GetValues(typeof(SoulcraftAchievements)))
            {
                string name = achievement.ToString();
                if (name.StartsWith("Progress_") &&
                    unitName.StartsWith(name.Substring("Progress_".Length), StringComparison.OrdinalIgnoreCase))
                {
                    Unlock(achievement);
                }
            }
        }

        /// <summary>
        /// Unlocks General_FullSlots once every item slot of the player holds an item.
        /// </summary>
        public static void CheckItemUpdatedAchievements()
        {
            BasePlayer player = CurrentPlayer;
            if (player == null || player.Items == null)
            {
                return;
            }

            foreach (Item item in player.Items)
            {
                if (item == null)
                {
                    return;
                }
            }

            Unlock(SoulcraftAchievements.General_FullSlots);
        }

        public static void CheckItemCraftAchievements()
        {
            Unlock(SoulcraftAchievements.General_CraftItem);
        }

        /// <summary>
        /// A won level unlocks Progress_FirstBlood.
        /// </summary>
        public static void CheckLevelProgressAchievements(SoulcraftLevel level)
        {
            if (level != null && level.LevelWon)
            {
                Unlock(SoulcraftAchievements.Progress_FirstBlood);
            }
        }

        /// <summary>
        /// Checks everything that a level's rewards can change for the given player.
        /// </summary>
        public static void CheckPlayerRewards(BasePlayer player)
        {
            if (player == null)
            {
                return;
            }

            UpdateSeries(SoulAchievements, AchievementSouls, (long)player.CollectedSouls);
            UpdateSeries(KillAchievements, AchievementKills, player.KilledEnemies);
            CheckLevel(player);
        }

        public static void CheckSKillAchievements()
        {
            BasePlayer player = CurrentPlayer;
            if (player != null)
            {
                UpdateSeries(SkillAchievements, AchievementSkills, player.OwnedSkillSet.Count);
            }
        }

        public static void CheckSkinAchievements()
        {
            Unlock(SoulcraftAchievements.General_Skin);
        }

        public static void CheckPetAchievements()
        {
            Unlock(SoulcraftAchievements.General_AdoptPet);
        }
        #endregion

        #region ----- Helpers -----
        private static BasePlayer CurrentPlayer
        {
            get { return Program.RootScene != null ? Program.RootScene.Player : null; }
        }

        private static void CheckLevel(BasePlayer player)
        {
            for (int i = 0; i < AchievementLevels.Length; i++)
            {
                UpdateProgress(LevelAchievements[i], player.Level, AchievementLevels[i]);
            }
        }

        private static void UpdateSeries(SoulcraftAchievements[] achievements, long[] goals, long value)
        {
            for (int i = 0; i < achievements.Length; i++)
            {
                UpdateProgress(achievements[i], value, goals[i]);
            }
        }

        private static void UpdateSeries(SoulcraftAchievements[] achievements, int[] goals, long value)
        {
            for (int i = 0; i < achievements.Length; i++)
            {
                UpdateProgress(achievements[i], value, goals[i]);
            }
        }

        /// <summary>
        /// Reports value / goal as the progress of the achievement, 1 meaning done.
        /// </summary>
        private static void UpdateProgress(SoulcraftAchievements achievement, long value, long goal)
        {
            if (activeAPI != null)
            {
                activeAPI.UpdateAchievement(achievement.ToString(), Math.Min(1f, value / (float)goal));
            }
        }

        private static void Unlock(SoulcraftAchievements achievement)
        {
            if (activeAPI != null)
            {
                activeAPI.UnlockAchievement(achievement.ToString());
            }
        }
        #endregion
    }
}
