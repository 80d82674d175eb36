/*
 * Holds the game's table of campaign locations and their levels in a static list that is built on
 * first use and then queried by index. Index 0 is a placeholder that SetCampaignLocation can
 * replace, and indices 1 to 9 hold the built-in locations, each given five levels addressed by a
 * one-based level id. The lookups and random picks read the list through the MetaLevelList
 * property, so whichever of them runs first triggers CreateMetaLevels, which in turn reads
 * per-location progress data from ProgressManager.Instance. Separate helpers map game types to
 * unlock checks, pick weighted level ids, build a standalone demo level and map difficulty to a
 * bonus multiplier.
 */
using System;
using System.Collections.Generic;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Progress;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Level
{
    /// <summary>
    /// Only static members are declared, so one shared table serves every caller; apart from
    /// SetCampaignLocation nothing here replaces or clears it once built.
    /// </summary>
    public class MetaLevelData
    {
        /// <summary>
        /// Backing field for the location table; it stays null until MetaLevelList is first read,
        /// and CreateMetaLevels then fills it directly rather than through the property.
        /// </summary>
        private static List<MetaLocation> 															metaLevelList								= null;
        /// <summary>
        /// Counts every slot including the placeholder at index 0, so with the built-in table it is
        /// 10 and valid location ids run from 0 to Count - 1. Reading it builds the table if that
        /// has not happened yet.
        /// </summary>
        public static int																			Count										{ get { return MetaLevelList.Count; } }
        /// <summary>
        /// The empty list is assigned before CreateMetaLevels runs because that method adds
        /// straight to the field; the reverse order would call Add on null. Any first access, even
        /// a plain Count, therefore needs ProgressManager.Instance to be usable.
        /// </summary>
        private static List<MetaLocation>															MetaLevelList								{ get { if (metaLevelList==null) { metaLevelList = new List<MetaLocation>(); CreateMetaLevels(); } return metaLevelList; } }

        /// <summary>
        /// get a MetaLocation by the location id
        /// </summary>
        /// <param name="locationId"></param>
        /// <returns></returns>
        public static MetaLocation Get(int locationId)
        {
            // Out-of-range ids give null instead of an exception, so callers must check the
            // result; with Count 10, Get(10) and Get(-1) both return null, while Get(0) returns
            // the placeholder or whatever SetCampaignLocation stored there.
            MetaLocation result = null;
            if (MetaLevelList.Count > locationId && locationId >= 0)
            {
                result = MetaLevelList[locationId];
            }
            return result;
        }
        
        /// <summary>
        /// get a MetaLevel by the location id and the level id
        /// </summary>
        /// <param name="locationId">the indef of the location were the level should be found</param>
        /// <param name="levelId">the index of the level (count >=1)</param>
        /// <returns></returns>
        public static MetaLevel Get(int locationId, int levelId)
        {
            MetaLevel result = null;
            // Level ids are one-based: levelId 1 reads Levels[0] and levelId 5 reads Levels[4]. A
            // levelId of 0, or one past the last level, fails the check and yields null, as does
            // an invalid locationId because Get(locationId) then returns null.
            MetaLocation location = Get(locationId);
            if (location != null && location.Levels.Count > levelId-1 && levelId>0)
            {
                result = location.Levels[levelId - 1];
                // The ids are written onto the stored MetaLevel object itself, so every holder of
                // that object sees them; CreateMetaLevels sets no location or level id on its
                // levels, so they are filled in here at lookup time.
                result.LocationId = locationId;
                result.LevelId = levelId;
            }
            return result;
        }


        /// <summary>
        /// Gets the demo level.
        /// </summary>
        /// <returns></returns>
        public static MetaLevel GetDemoLevel()
        {
            // Builds a fresh MetaLevel on each call that is never placed in the table; its
            // location and level ids are set by hand to 1 and 1 instead of being stamped by
            // Get(int, int).
            return new MetaLevel()
            {
                Name = "demo_arena",

                FileName = "RemoteControlsDemo",

                IconName = "Location01",

                LocationId = 1,
                LevelId = 1,

                ModeIconName = "Gamemode02"
            };
        }



        #region Random LevelIds
        /// <summary>
        /// Gets the random location id.
        /// </summary>
        /// <returns></returns>
        public static int GetRandomLocationId()
        {
            // Passing null skips the unlock test, so every location from index 1 up becomes a
            // candidate.
            return GetRandomLocationId(null);
        }



        /// <summary>
        /// Gets the random location id.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns></returns>
        public static int GetRandomLocationId(BasePlayer player)
        {
            // Candidate ids start at 1, which keeps the placeholder or campaign slot at index 0
            // out of every random pick.
            List<int> locationPossibilies = new List<int>();

            for (int i = 1; i < MetaLevelList.Count; i++)
            {
                if (player == null)
                {
                    locationPossibilies.Add(i);
                }
                else
                {
                    // The loop stops at Count - 1, so this index read always stays in range.
                    MetaLocation metaLocation = MetaLevelList[i];
                    // With a player given, only non-null locations whose IsUnlocked check passes
                    // become candidates; the null-player branch adds each index without looking at
                    // the entry.
                    if (metaLocation != null && metaLocation.IsUnlocked(player))
                    {
                        locationPossibilies.Add(i);
                    }
                }
            }

            // The random value is used as a position in the candidate list, and the id stored
            // there is returned; for example candidates [1, 3, 4] and a random value of 2 return
            // location id 4.
            int result = RandomHelper.RandomInt(locationPossibilies.Count);
            return locationPossibilies[result];
        }



        /// <summary>
        /// Gets a random location id of a campaign location unowned by the player.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns></returns>
        public static int GetRandomUnownedLocation(BasePlayer player)
        {
            // Builds the same kind of candidate list from index 1 up, this time keeping the
            // locations for which IsOwnedLocation reports false for this player.
            List<int> locationPossibilies = new List<int>();

            for (int i = 1; i < MetaLevelList.Count; i++)
            {
                MetaLocation metaLocation = MetaLevelList[i];
                if (metaLocation != null && !metaLocation.IsOwnedLocation(player))
                {
                    locationPossibilies.Add(i);
                }
            }
            // The random value is drawn before the emptiness check but only used when at least one
            // candidate exists; with none the method returns -1, which Get(int) would turn into
            // null.
            int result = RandomHelper.RandomInt(locationPossibilies.Count);
            if (locationPossibilies.Count > 0)
            {
                return locationPossibilies[result];
            }
            else
            {
                return -1;
            }
        }



        /// <summary>
        /// Checks if there are Campaign MetaLocations unowned by the player
        /// </summary>
        /// <param name="player">The player.</param>
        /// <returns></returns>
        public static bool UnownedLocationsAvailable(BasePlayer player)
        {
            // Applies exactly the same filter as GetRandomUnownedLocation, so a true result here
            // means that method will return a real location id rather than -1.
            List<int> locationPossibilies = new List<int>();

            for (int i = 1; i < MetaLevelList.Count; i++)
            {
                MetaLocation metaLocation = MetaLevelList[i];
                if (metaLocation != null && !metaLocation.IsOwnedLocation(player))
                {
                    locationPossibilies.Add(i);
                }
            }
            // Only the number of candidates matters here; the collected ids themselves are
            // discarded.
            return locationPossibilies.Count > 0;
        }



        /// <summary>
        /// Gets the random level id
        /// </summary>
        /// <param name="locationId">The location id.</param>
        /// <returns></returns>
        public static int GetRandomLevelId(int locationId)
        {
            return GetRandomLevelId(locationId, -1);
        }



        /// <summary>
        /// Gets the random level id
        /// </summary>
        /// <param name="locationId">The location id.</param>
        /// <param name="playerLevel">The player level.</param>
        /// <returns></returns>
        public static int GetRandomLevelId(int locationId, int playerLevel)
        {
            // One weight per level id 1 to 5, matching the five levels each built-in location
            // receives in CreateMetaLevels; the weights sum to 100, so each reads directly as a
            // percentage share.
            List<int> levelIdFactors = new List<int>();
            levelIdFactors.AddRange(new int[] { 25, 19, 19, 17, 20 });
    
            // Adding one puts the helper's result on the one-based level id scale that Get(int,
            // int) uses.
            return RandomHelper.GetRandomValueWithFactors(levelIdFactors) + 1;
        }
        #endregion



        /// <summary>
        /// Gets the location id by the location name.
        /// </summary>
        /// <param name="progressDataIdentifier">The location name.</param>
        /// <returns></returns>
        public static int GetLocationId(string progressDataIdentifier)
        {
            // Scanning starts at index 0, unlike the random pickers, so a location placed there by
            // SetCampaignLocation can match as well; the first match wins.
            for (int i = 0; i < MetaLevelList.Count; i++)
            {
                // String == compares values exactly and case-sensitively, so the identifier must
                // match character for character.
                if (MetaLevelList[i].ProgressDataIdentifier == progressDataIdentifier)
                {
                    return i;
                }
            }

            // -1 signals that no location carries this identifier; Get(int) returns null for it.
            return -1;
        }



        /// <summary>
        /// Unlockeds the level.
        /// </summary>
        /// <param name="gameType">Type of the game.</param>
        /// <param name="playerLevel">The preferred player.</param>
        /// <returns></returns>
        public static bool UnlockedLevel(GameType gameType, int playerLevel)
        {
            bool unlocked = false;
            // Each handled game type asks ProgressManager about a progress key spelled like its
            // enum member; any other game type leaves unlocked false.
            switch (gameType)
            {
                case GameType.Arena:
                    if (ProgressManager.Instance.Unlocked("Arena", playerLevel))
                    {
                        unlocked = true;
                    }
                    break;

                case GameType.Run:
                    if (ProgressManager.Instance.Unlocked("Run", playerLevel))
                    {
                        unlocked = true;
                    }
                    break;

                case GameType.Hellgate:
                    if (ProgressManager.Instance.Unlocked("Hellgate", playerLevel))
                    {
                        unlocked = true;
                    }
                    break;

                case GameType.Defense:
                    if (ProgressManager.Instance.Unlocked("Defense", playerLevel))
                    {
                        unlocked = true;
                    }
                    break;

                case GameType.Boss:
                    if (ProgressManager.Instance.Unlocked("Boss", playerLevel))
                    {
                        unlocked = true;
                    }
                    break;
            }
            return unlocked;
        }



        #region Create MetaLocation and MetaLevels
        /// <summary>
        /// Creates all defined meta locations and it's meta levels.
        /// </summary>
        private static void CreateMetaLevels()
        {
            #region Tutorial1 - Tutorial8 Sanctum
            // The tutorial location uses a fixed RequiredCharacterLevel of 0 instead of reading
            // progress data as the campaign locations below do.
            MetaLocation metaLocation = new MetaLocation("Tutorial")
            {
                Name = "location_sanctum",
                Description = "location_sanctum_desc",

                LocationIconName = "Location00",

                // required character level for display reasons
                RequiredCharacterLevel = 0,
                // position in the campaign "map"
                WorldPosition = new Point(0.75f, 0.625f),
            };
            // One local variable is reused for every level; reassigning it after an Add call never
            // changes the object that call already received.
            MetaLevel metaLevel;
            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",
                                
                FileName = "Tutorial1",
                
                IconName = "Location01",
                
                ModeIconName = "Gamemode01"
            };
            metaLocation.Add(metaLevel);


            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",
                                
                FileName = "Tutorial2",
                
                IconName = "Location01",

                ModeIconName = "Gamemode04"
            };
            metaLocation.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",

                FileName = "Tutorial3",
                
                IconName = "Location06",

                ModeIconName = "Gamemode02"
            };
            metaLocation.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",
                
                FileName = "Tutorial4",
                
                IconName = "Location06",
                
                ModeIconName = "Gamemode02"
            };
            metaLocation.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",
                                
                FileName = "Tutorial5",

                IconName = "Location02",
                
                ModeIconName = "Gamemode02"
            };
            metaLocation.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",
                                
                FileName = "Tutorial6",

                IconName = "Location06",
                
                ModeIconName = "Gamemode02"
            };
            metaLocation.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",
                
                FileName = "Tutorial7",
                
                IconName = "Location01",
                
                ModeIconName = "Gamemode02"
            };
            metaLocation.Add(metaLevel);
            #endregion

            #region New York
            // Looks up progress data under the same key later passed to the MetaLocation
            // constructor; when none is found, RequiredCharacterLevel falls back to 1.
            ProgressData progressData = ProgressManager.Instance.GetProgressData("New York");
            // CustomUnlockLevel differs per location and does not follow list position; New York,
            // stored at index 5, uses 30 while Hamburg, stored at index 4, uses 19.
            MetaLocation metaLocation01 = new MetaLocation("New York")
            {
                Name                = "location_newyork",
                Description         = "location_newyork_desc",

                LocationIconName    = "Location05",

                // required character level for display reasons
                RequiredCharacterLevel = progressData != null ? progressData.RequiredLevel : 1,
                // position in the campaign "map"
                WorldPosition = new Point(0.5107422f, 0.6660156f),
                // the level where the player will auomatically unlock the following locations
                CustomUnlockLevel = 30
            };

            // Every campaign location adds its five levels in the same mode sequence, arena, run,
            // hellgates, defense, boss, paired with the Gamemode01 to Gamemode05 icons in that
            // order.
            metaLevel = new MetaLevel()
            {
                Name            = "gamemode_arena",

                FileName        = "NY_Arena",

                ModeIconName    = "Gamemode01"
            };
            metaLocation01.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name            = "gamemode_run",

                FileName        = "NY_Run",

                ModeIconName    = "Gamemode02"
            };
            metaLocation01.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",

                FileName = "NY_Gates",

                ModeIconName = "Gamemode03"
            };
            metaLocation01.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_defense",

                FileName = "NY_Defense",

                ModeIconName = "Gamemode04"
            };
            metaLocation01.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_boss",

                FileName = "NY_Boss",

                ModeIconName = "Gamemode05"
            };
            metaLocation01.Add(metaLevel);
            #endregion

            #region Hamburg
            // progressData is shared by all location blocks, so each block must refresh it before
            // building its MetaLocation, or it would take the previous location's required level.
            progressData = ProgressManager.Instance.GetProgressData("Hamburg");
            MetaLocation metaLocation02 = new MetaLocation("Hamburg")
            {
                Name = "location_hamburg",
                Description = "location_hamburg_desc",

                LocationIconName = "Location03",

                // required character level for display reasons
                RequiredCharacterLevel = progressData != null ? progressData.RequiredLevel : 1,
                // position in the campaign "map"
                WorldPosition = new Point(0.99f, 0.56996095f),
                // the level where the player will auomatically unlock the following locations
                CustomUnlockLevel = 19
            };

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",

                FileName = "Hamburg_Arena",

                ModeIconName = "Gamemode01"
            };
            metaLocation02.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",

                FileName = "Hamburg_Run",

                ModeIconName = "Gamemode02"
            };
            metaLocation02.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",

                FileName = "Hamburg_Gates",

                ModeIconName = "Gamemode03"
            };
            metaLocation02.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_defense",

                FileName = "Hamburg_Defense",

                ModeIconName = "Gamemode04"
            };
            metaLocation02.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_boss",

                FileName = "Hamburg_Boss",

                ModeIconName = "Gamemode05"
            };
            metaLocation02.Add(metaLevel);
            #endregion

            #region Cambodia
            progressData = ProgressManager.Instance.GetProgressData("Cambodia");
            MetaLocation metaLocation03 = new MetaLocation("Cambodia")
            {
                Name = "location_cambodia",
                Description = "location_cambodia_desc",

                LocationIconName = "Location04",

                // required character level for display reasons
                RequiredCharacterLevel = progressData != null ? progressData.RequiredLevel : 1,
                // position in the campaign "map"
                WorldPosition = new Point(1.5175781f, 0.86035156f),
                // the level where the player will auomatically unlock the following locations
                CustomUnlockLevel = 15
            };

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",

                FileName = "Cambodia_Arena",

                ModeIconName = "Gamemode01"
            };
            metaLocation03.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",

                FileName = "Cambodia_Run",

                ModeIconName = "Gamemode02"
            };
            metaLocation03.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",

                FileName = "Cambodia_Gates",

                ModeIconName = "Gamemode03"
            };
            metaLocation03.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_defense",

                FileName = "Cambodia_Defense",

                ModeIconName = "Gamemode04"
            };
            metaLocation03.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_boss",

                FileName = "Cambodia_Boss",

                ModeIconName = "Gamemode05"
            };
            metaLocation03.Add(metaLevel);
            #endregion

            #region Venice
            progressData = ProgressManager.Instance.GetProgressData("Venice");
            MetaLocation metaLocation04 = new MetaLocation("Venice")
            {
                Name = "location_venice",
                Description = "location_venice_desc",

                LocationIconName = "Location06",

                // required character level for display reasons
                RequiredCharacterLevel = progressData != null ? progressData.RequiredLevel : 1,
                // position in the campaign "map"
                WorldPosition = new Point(1.0207422f, 0.66148436f),
                // the level where the player will auomatically unlock the following locations
                CustomUnlockLevel = 7
            };

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",

                FileName = "Venice_Arena",

                ModeIconName = "Gamemode01"
            };
            metaLocation04.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",

                FileName = "Venice_Run",

                ModeIconName = "Gamemode02"
            };
            metaLocation04.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",

                FileName = "Venice_Gates",

                ModeIconName = "Gamemode03"
            };
            metaLocation04.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_defense",

                FileName = "Venice_Defense",

                ModeIconName = "Gamemode04"
            };
            metaLocation04.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_boss",

                FileName = "Venice_Boss",

                ModeIconName = "Gamemode05"
            };
            metaLocation04.Add(metaLevel);
            #endregion

            #region China
            // China has the lowest CustomUnlockLevel of the campaign locations, 1, and is the
            // first one added after the placeholder.
            progressData = ProgressManager.Instance.GetProgressData("China");
            MetaLocation metaLocation05 = new MetaLocation("China")
            {
                Name = "location_china",
                Description = "location_china_desc",

                LocationIconName = "Location01",

                // required character level for display reasons
                RequiredCharacterLevel = progressData != null ? progressData.RequiredLevel : 1,
                // position in the campaign "map"
                WorldPosition = new Point(1.5576172f, 0.6689453f),
                // the level where the player will auomatically unlock the following locations
                CustomUnlockLevel = 1
            };

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",

                FileName = "China_Arena",

                ModeIconName = "Gamemode01"
            };
            metaLocation05.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",

                FileName = "China_Run",

                ModeIconName = "Gamemode02"
            };
            metaLocation05.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",

                FileName = "China_Gates",

                ModeIconName = "Gamemode03"
            };
            metaLocation05.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_defense",

                FileName = "China_Defense",

                ModeIconName = "Gamemode04"
            };
            metaLocation05.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_boss",

                FileName = "China_Boss",

                ModeIconName = "Gamemode05"
            };
            metaLocation05.Add(metaLevel);
            #endregion

            #region Egypt
            // Same pattern as the other campaign blocks: fetch progress data by key, then fall
            // back to level 1 when it is missing.
            progressData = ProgressManager.Instance.GetProgressData("Egypt");

            MetaLocation metaLocation06 = new MetaLocation("Egypt")
            {
                Name = "location_egypt",
                Description = "location_egypt_desc",

                LocationIconName = "Location02",

                // required character level for display reasons
                RequiredCharacterLevel = progressData != null ? progressData.RequiredLevel : 1,
                // position in the campaign "map"
                WorldPosition = new Point(1.1035156f, 0.7714844f),
                // the level where the player will auomatically unlock the following locations
                CustomUnlockLevel = 11
            };

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",

                FileName = "Egypt_Arena",

                ModeIconName = "Gamemode01"
            };
            metaLocation06.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",

                FileName = "Egypt_Run",

                ModeIconName = "Gamemode02"
            };
            metaLocation06.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",

                FileName = "Egypt_Gates",

                ModeIconName = "Gamemode03"
            };
            metaLocation06.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_defense",

                FileName = "Egypt_Defense",

                ModeIconName = "Gamemode04"
            };
            metaLocation06.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_boss",

                FileName = "Egypt_Boss",

                ModeIconName = "Gamemode05"
            };
            metaLocation06.Add(metaLevel);
            #endregion

            #region Moscow
            progressData = ProgressManager.Instance.GetProgressData("Moscow");
            MetaLocation metaLocation07 = new MetaLocation("Moscow")
            {
                Name = "location_moscow",
                Description = "location_moscow_desc",

                LocationIconName = "Location07",

                // required character level for display reasons
                RequiredCharacterLevel = progressData != null ? progressData.RequiredLevel : 1,
                // position in the campaign "map"
                WorldPosition = new Point(1.1035156f, 0.7714844f),
                // the level where the player will auomatically unlock the following locations
                CustomUnlockLevel = 24
            };

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",

                FileName = "Moscow_Arena",

                ModeIconName = "Gamemode01"
            };
            metaLocation07.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",

                FileName = "Moscow_Run",

                ModeIconName = "Gamemode02"
            };
            metaLocation07.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",

                FileName = "Moscow_Gates",

                ModeIconName = "Gamemode03"
            };
            metaLocation07.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_defense",

                FileName = "Moscow_Defense",

                ModeIconName = "Gamemode04"
            };
            metaLocation07.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_boss",

                FileName = "Moscow_Boss",

                ModeIconName = "Gamemode05"
            };
            metaLocation07.Add(metaLevel);
            #endregion 

            #region Rome
            progressData = ProgressManager.Instance.GetProgressData("Rome");
            MetaLocation metaLocation08 = new MetaLocation("Rome")
            {
                Name = "location_rome",
                Description = "location_rome_desc",

                LocationIconName = "Location08",

                // required character level for display reasons
                RequiredCharacterLevel = progressData != null ? progressData.RequiredLevel : 1,
                // position in the campaign "map"
                WorldPosition = new Point(1.1035156f, 0.7714844f),
                // the level where the player will auomatically unlock the following locations
                CustomUnlockLevel = 35
            };

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",

                FileName = "Rome_Arena",

                ModeIconName = "Gamemode01"
            };
            metaLocation08.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",

                FileName = "Rome_Run",

                ModeIconName = "Gamemode02"
            };
            metaLocation08.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",

                FileName = "Rome_Gates",

                ModeIconName = "Gamemode03"
            };
            metaLocation08.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_defense",

                FileName = "Rome_Defense",

                ModeIconName = "Gamemode04"
            };
            metaLocation08.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_boss",

                FileName = "Rome_Boss",

                ModeIconName = "Gamemode05"
            };
            metaLocation08.Add(metaLevel);
            #endregion 

            #region Tokyo
            // Tokyo has the highest CustomUnlockLevel, 40, and is added last, giving it location
            // id 9.
            progressData = ProgressManager.Instance.GetProgressData("Tokyo");

            MetaLocation metaLocation09 = new MetaLocation("Tokyo")
            {
                Name = "location_tokyo",
                Description = "location_tokyo_desc",

                LocationIconName = "Location09",

                // required character level for display reasons
                RequiredCharacterLevel = progressData != null ? progressData.RequiredLevel : 1,
                // position in the campaign "map"
                WorldPosition = new Point(1.1035156f, 0.7714844f),
                // the level where the player will auomatically unlock the following locations
                CustomUnlockLevel = 40
            };

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_arena",

                FileName = "Tokyo_Arena",

                ModeIconName = "Gamemode01"
            };
            metaLocation09.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_run",

                FileName = "Tokyo_Run",

                ModeIconName = "Gamemode02"
            };
            metaLocation09.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_hellgates",

                FileName = "Tokyo_Gates",

                ModeIconName = "Gamemode03"
            };
            metaLocation09.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_defense",

                FileName = "Tokyo_Defense",

                ModeIconName = "Gamemode04"
            };
            metaLocation09.Add(metaLevel);

            metaLevel = new MetaLevel()
            {
                Name = "gamemode_boss",

                FileName = "Tokyo_Boss",

                ModeIconName = "Gamemode05"
            };
            metaLocation09.Add(metaLevel);
            #endregion 

            // The placeholder must go in first so the campaign locations land at ids 1 upwards;
            // the loops in the random pickers start at 1 to skip it.
            metaLevelList.Add(new MetaLocation());// First entry will be a dummy for a campaign entry
            // List order, not the numbering of the local variables, fixes the ids: location_china
            // is 1, location_egypt 2, location_venice 3, location_hamburg 4, location_newyork 5,
            // location_cambodia 6, location_moscow 7, location_rome 8 and location_tokyo 9.
            // Reordering these lines changes every location id that callers hold.
            metaLevelList.Add(metaLocation05);
            metaLevelList.Add(metaLocation06);
            metaLevelList.Add(metaLocation04);
            metaLevelList.Add(metaLocation02);
            metaLevelList.Add(metaLocation01);
            metaLevelList.Add(metaLocation03);
            metaLevelList.Add(metaLocation07);
            metaLevelList.Add(metaLocation08);
            metaLevelList.Add(metaLocation09);
        }



        /// <summary>
        /// Sets the campaign location.
        /// </summary>
        /// <param name="campaignLocation">The campaign location.</param>
        public static void SetCampaignLocation(MetaLocation campaignLocation)
        {
            // Going through the property builds the table first if needed, then overwrites the
            // placeholder at index 0; Get(0) and GetLocationId see the new location, while the
            // random pickers still skip it.
            MetaLevelList[0] = campaignLocation;
        }
        #endregion



        /// <summary>
        /// Gets the level bonus scale.
        /// </summary>
        /// <param name="difficultyType">Type of the difficulty.</param>
        /// <returns></returns>
        public static float GetLevelBonusScale(DifficultyType difficultyType)
        {
            // Values rise from 1.25 for Easy to 3 for Insane, with Tutorial sharing Easy's 1.25;
            // any difficulty type not listed gets 0.
            switch (difficultyType)
            {
                case DifficultyType.Easy: return 1.25f;
                case DifficultyType.Tutorial: return 1.25f;
                case DifficultyType.Medium: return 1.50f;
                case DifficultyType.Hard: return 2f;
                case DifficultyType.VeryHard: return 2.5f;
                case DifficultyType.Insane: return 3f;

                default: return 0;
            }
        }
    }
}
