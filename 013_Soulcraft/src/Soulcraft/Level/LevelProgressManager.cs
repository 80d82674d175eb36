/*
 * Records which level tiers the player has completed and which level and tier was last played in
 * each location. It answers progress queries from that data: completion checks, killed-boss
 * counts, completed levels and chapters, and the highest unlocked tier. The data is a tree: the
 * manager holds Location entries, each Location holds Level entries, and each Level holds Tier
 * entries, all keyed by an integer Id and searched linearly. Two separate Location lists are kept.
 * Add fills the completed list. SetLastPlayedLocation fills the last-played list, whose entries
 * carry one Level with one Tier that is overwritten on each call. The whole tree saves and loads
 * through IXmlSavable: each node writes its Id as an attribute and its child list under a named
 * property.
 */
using System;
using System.Collections.Generic;
using Delta.Utilities;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Level
{
    /// <summary>
    /// Saves the progress in the game
    /// </summary>
    public class LevelProgressManager : IXmlSavable
    {
        // Variables
        private IList<Location> locations;
        /// <summary>
        /// Kept apart from the completed list above. Each Location here holds a single Level and
        /// Tier that act as a last-played pointer, so none of the completion, boss or chapter
        /// queries read it.
        /// </summary>
        private IList<Location> lastPlayedLocations;

        /// <summary>
        /// Name of the level progress file
        /// </summary>
        public const string LevelProgressManagerFileKeyword = "LevelProgressManagerFile";
        /// <summary>
        /// XML node name under which SaveToXml writes this manager.
        /// </summary>
        public const string LevelProgressManagerKeyword = "LevelProgressManager";

        /// <summary>
        /// LoadFromXml looks the two lists up by these same names, so saved data stored under other
        /// names is not found.
        /// </summary>
        private const string LocationListProperty = "LocationList";
        private const string LastPlayedLocationListProperty = "LastPlayedLocationList";
        private const string CurrentLevelProgress = "CurrentProgress";

        /// <summary>
        /// Starts with no completed tiers and a last-played pointer of location 1, level 1, tier 1.
        /// </summary>
        public LevelProgressManager()
        {
            locations = new List<Location>();
            lastPlayedLocations = new List<Location>();
            
            //Has to be added after the locations list has been instantiated.
            SetLastPlayedLocation(1, 1, 1);
        }

        /// <summary>
        /// Add a done level to the list.
        /// </summary>
        /// <param name="locationId">Location id</param>
        /// <param name="levelId">Level id (inside a location)</param>
        /// <param name="tierId">Tier of the level</param>
        public void Add(int locationId, int levelId, int tierId)
        {
            // Negative ids are refused with a warning and nothing is recorded; zero is accepted
            // for every id.
            if (locationId < 0 || levelId < 0 || tierId < 0)
            {
                Log.Warning(
                    "You try to add an invalid progress with LocationId: " + locationId + 
                    " , LevelId: " + levelId + " and TierId: " + tierId, false);
                return;
            }

            var addNewLocation = true;
            // The first location with a matching Id receives the entry, so Add never creates a
            // second Location for the same Id.
            for (var i = 0; i < this.locations.Count; i++)
            {
                if (this.locations[i].Id == locationId)
                {
                    this.locations[i].Add(levelId, tierId);
                    addNewLocation = false;
                    break;
                }
            }

            // No location with this Id exists yet, so one is built holding just this level and
            // tier. Example: Add(2, 3, 1) on empty data gives Location 2, then Level 3, then Tier
            // 1.
            if (addNewLocation)
            {
                var location = new Location(locationId);
                location.Add(levelId, tierId);
                this.locations.Add(location);
            }
        }
        
        /// <summary>
        /// Records the last played level and tier in the last-played list, refusing negative ids as
        /// Add does. A location already present has its single level and tier overwritten rather
        /// than appended.
        /// </summary>
        public void SetLastPlayedLocation(int locationId, int levelId, int tierId)
        {
            if (locationId < 0 || levelId < 0 || tierId < 0)
            {
                Log.Warning(
                    "You try to set an invalid progress with LocationId: " + locationId +
                    " , LevelId: " + levelId + " and TierId: " + tierId, false);
                return;
            }

            var addLastPlayedLocation = true;
            for (var i = 0; i < this.lastPlayedLocations.Count; i++)
            {
                if (this.lastPlayedLocations[i].Id == locationId)
                {
                    this.lastPlayedLocations[i].SetLastPlayedLevel(levelId, tierId);
                    addLastPlayedLocation = false;
                    break;
                }
            }

            if (addLastPlayedLocation)
            {
                var location = new Location(locationId);
                location.SetLastPlayedLevel(levelId, tierId);
                lastPlayedLocations.Add(location);
            }
        }

        /// <summary>
        /// Returns wether a level has been succesfully completed.
        /// </summary>
        public bool Done(LevelProgress levelProgress)
        {
            // Unpacks the LevelProgress into location, level and tier and uses the id-based
            // overload.
            return Done(levelProgress.Location, levelProgress.Level, levelProgress.Tier);
        }

        /// <summary>
        /// Returns wether a level has been succesfully completed.
        /// </summary>
        /// <param name="locationId">Location id</param>
        /// <param name="levelId">Level id (inside a location)</param>
        /// <param name="tierId">Tier of the level</param>
        public bool Done(int locationId, int levelId, int tierId)
        {
            // Only the first location with the Id is consulted; with no match nothing counts as
            // completed there, so the result is false.
            for (var i = 0; i < this.locations.Count; i++)
            {
                if (this.locations[i].Id == locationId)
                {
                    return this.locations[i].Done(levelId, tierId);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null for a locationId of 0 or below, or when no last-played entry exists for it.
        /// Otherwise it rebuilds a LevelProgress from the stored slot. Example: after
        /// SetLastPlayedLocation(2, 4, 3), this returns location 2, level 4, tier 3.
        /// </summary>
        public LevelProgress GetLastPlayedLocation(int locationId)
        {
            if (locationId > 0)
            {
                for (var i = 0; i < lastPlayedLocations.Count; i++)
                {
                    if (lastPlayedLocations[i].Id == locationId)
                    {
                        lastPlayedLocations[i].GetLastPlayedLevel(
                            out int levelProgressLevelId, out int levelProgressTierId);
                        return new LevelProgress(locationId, levelProgressLevelId, levelProgressTierId);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the number of killed bosses.
        /// </summary>
        public int KilledBosses()
        {
            // Sums Location.KilledBosses over every stored location, including Id 0.
            var killedBosses = 0;

            for (var i = 0; i < this.locations.Count; i++)
            {
                killedBosses += this.locations[i].KilledBosses();
            }

            return killedBosses;
        }

        /// <summary>
        /// Returns the number of killed bosses.
        /// </summary>
        public int KilledBosses(int locationId)
        {
            // Only the first location with the Id is counted; with no match the result is 0.
            for (var i = 0; i < this.locations.Count; i++)
            {
                if (this.locations[i].Id == locationId)
                {
                    return this.locations[i].KilledBosses();
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the number of levels all locations.
        /// </summary>
        public int CompletedLevels()
        {
            var completedLevels = 0;

            for (var i = 0; i < this.locations.Count; i++)
            {
                // Location Id 0 is left out of the total even though Add accepts it;
                // CompletedLevels(0) still counts it.
                if (this.locations[i].Id != 0)
                {
                    completedLevels += this.locations[i].CompletedLevels();
                }
            }

            return completedLevels;
        }

        /// <summary>
        /// Returns the number of levels of a location.
        /// </summary>
        public int CompletedLevels(int locationId)
        {
            var completedLevels = 0;

            // Unlike the other per-location queries, this loop does not stop at the first match
            // and sums every Location with the Id.
            for (var i = 0; i < this.locations.Count; i++)
            {
                if (this.locations[i].Id == locationId)
                {
                    completedLevels += this.locations[i].CompletedLevels();
                }
            }

            return completedLevels;
        }

        /// <summary>
        /// Returns the chapters of all locations.
        /// </summary>
        public int CompletedChapters()
        {
            var completedChapters = 0;

            // Adds up each location's count of fully completed three-tier groups of its boss
            // level.
            for (var i = 0; i < this.locations.Count; i++)
            {
                completedChapters += this.locations[i].CompletedChapters();
            }

            return completedChapters;
        }

        /// <summary>
        /// Returns the approved chapters of a location.
        /// </summary>
        public int CompletedChapters(int locationId)
        {
            for (var i = 0; i < this.locations.Count; i++)
            {
                if (this.locations[i].Id == locationId)
                {
                    return this.locations[i].CompletedChapters();
                }
            }

            return 0;
        }

        /// <returns>If the player has completed the specified tier in the specified location</returns>
        public bool CompletedTier(int locationId, int tierId, int levelCount)
        {
            // Needs a locationId above 0 and a stored location with that Id. Level ids 1 through
            // levelCount must then each have tierId completed. Example: levelCount 3 and tierId 2
            // check levels 1, 2 and 3 at tier 2. With levelCount 0 or below, a found location
            // gives true.
            if (locationId > 0)
            {
                for (var i = 0; i < this.locations.Count; i++)
                {
                    if (this.locations[i].Id == locationId)
                    {
                        for (var j = 0; j < levelCount; j++)
                        {
                            bool done = this.locations[i].Done(j + 1, tierId);
                
                            if (!done)
                            {
                                return false;
                            }
                        }
                        
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Gets max unlocked tier.
        /// </summary>
        /// <param name="playerLevel">player level</param>
        /// <param name="locationId">locationId</param>
        /// <returns>max unlocked tier</returns>
        public int GetMaxUnlockedTier(int playerLevel, int locationId)
        {
            // unlockedTier stays 0 when locationId is 0 or below or when nothing matches, so the
            // result falls back to playerLevel. The loop does not break, so the last matching
            // location wins. Example: stored tiers 1 and 3 make Location return 4, and with
            // playerLevel 2 the result is 4.
            var unlockedTier = 0;

            if (locationId > 0)
            {
                for (var i = 0; i < this.locations.Count; i++)
                {
                    if (this.locations[i].Id == locationId)
                    {
                        unlockedTier = locations[i].GetMaxUnlockedTier();
                    }
                }
            }

            return Math.Max(playerLevel, unlockedTier);
        }

        /// <summary>
        /// Gets max unlocked tier.
        /// </summary>
        /// <param name="playerLevel">player level</param>
        /// <param name="locationId">locationId</param>
        /// <param name="levelId">levelId</param>
        /// <returns>max unlocked tier</returns>
        public int GetMaxUnlockedTier(int playerLevel, int locationId, int levelId)
        {
            // Same as the overload above, but only levels with the given levelId feed the maximum.
            var unlockedTier = 0;

            if (locationId > 0)
            {
                for (var i = 0; i < this.locations.Count; i++)
                {
                    if (this.locations[i].Id == locationId)
                    {
                        unlockedTier = this.locations[i].GetMaxUnlockedTier(levelId);
                    }
                }
            }

            return Math.Max(playerLevel, unlockedTier);
        }
        
        #region IXmlSavable

        /// <summary>
        /// Identifiers are not used: setting one is ignored, and getting one returns -1. The nested
        /// classes do the same.
        /// </summary>
        public void SetIdentifier(int identifier) { }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// The child lists are written only in InstanceMode; in other modes only the node made by
        /// info.SaveToXml is returned.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<LevelProgressManager>(parentNode, LevelProgressManagerKeyword, this);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                info.ListToXml(node, LocationListProperty, this.locations);
                info.ListToXml(node, LastPlayedLocationListProperty, this.lastPlayedLocations);
            }

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Replaces the completed list outright with the loaded one.
            this.locations = info.ListFromXml<Location>(node, LocationListProperty);
            
            // The last-played list is read only when info.CheckVersion(61) passes; otherwise the
            // list this instance already holds is kept.
            if (info.CheckVersion(61))
            {
                this.lastPlayedLocations = info.ListFromXml<Location>(node, LastPlayedLocationListProperty);
            }
        }

        #endregion

        #region Location

        /// <summary>
        /// Class representing a location in the progress manager.
        /// </summary>
        private class Location : IXmlSavable
        {
            // Variables
            private IList<Level> levels;

            /// <summary>
            /// Matched against the location ids passed to the manager's methods.
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// Leaves Id at -1 until LoadFromXml reads the stored value.
            /// </summary>
            public Location() : this(-1) { }

            public Location(int locationId)
            {
                this.levels = new List<Level>();
                this.Id = locationId;
            }

            /// <summary>
            /// Uses the same find-or-create pattern as the manager. An existing Level gets the
            /// tier, and Level.Add refuses a tier it already has.
            /// </summary>
            public void Add(int levelId, int tierId)
            {
                bool addNewLevel = true;
                for (int i = 0; i < this.levels.Count; i++)
                {
                    if (this.levels[i].Id == levelId)
                    {
                        this.levels[i].Add(tierId);
                        addNewLevel = false;
                        break;
                    }
                }

                // Level does not yet exist, so add this new one. 
                if (addNewLevel)
                {
                    var level = new Level(levelId);
                    level.Add(tierId);
                    this.levels.Add(level);
                }
            }

            /// <summary>
            /// Treats levels[0] as the only last-played slot. When the list is empty the slot is
            /// created; otherwise its Id is renamed and its first tier overwritten, leaving any
            /// later entries untouched.
            /// </summary>
            public void SetLastPlayedLevel(int levelId, int tierId)
            {
                if (this.levels.Count <= 0)
                {
                    var level = new Level(levelId);
                    level.SetLastPlayedTier(tierId);
                    this.levels.Add(level);
                    return;
                }
                

                this.levels[0].Id = levelId;
                this.levels[0].SetLastPlayedTier(tierId);
            }

            /// <summary>
            /// A negative level id returns false without searching; otherwise the first Level with
            /// the Id decides.
            /// </summary>
            public bool Done(int levelId, int tierId)
            {
                if (levelId > -1)
                {
                    for (var i = 0; i < this.levels.Count; i++)
                    {
                        if (this.levels[i].Id == levelId)
                        {
                            return this.levels[i].Done(tierId);
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Reads the slot written by SetLastPlayedLevel, so the levels list must not be empty
            /// when this is called.
            /// </summary>
            public void GetLastPlayedLevel(out int levelId, out int tierId)
            {
                levelId = this.levels[0].Id;
                this.levels[0].GetLastPlayedTier(out tierId);
            }
            
            /// <summary>
            /// Takes the highest next tier over all levels. A level with no tiers contributes 1,
            /// and an empty location gives 0.
            /// </summary>
            public int GetMaxUnlockedTier()
            {
                int tier = 0;

                for (int i = 0; i < this.levels.Count; i++)
                {
                    tier = Math.Max(tier, this.levels[i].GetMaxUnlockedTier());
                }

                return tier;
            }

            /// <summary>
            /// Only levels whose Id equals levelId count; with none the result is 0.
            /// </summary>
            public int GetMaxUnlockedTier(int levelId)
            {
                int tier = 0;

                for (int i = 0; i < this.levels.Count; i++)
                {
                    if (this.levels[i].Id == levelId)
                    {
                        tier = Math.Max(tier, this.levels[i].GetMaxUnlockedTier());
                    }
                }

                return tier;
            }

            /// <summary>
            /// Returns the number of killed bosses in a location.
            /// </summary>
            public int KilledBosses()
            {
                // Only level Id 5 counts, and each completed tier of it adds one, so a boss beaten
                // on three tiers counts as 3.
                var killedBosses = 0;

                for (var i = 0; i < this.levels.Count; i++)
                {
                    if (this.levels[i].Id == 5) // level bossfight
                    {
                        killedBosses += this.levels[i].Count;
                    }
                }

                return killedBosses;
            }

            /// <summary>
            /// Returns the number of levels in a location.
            /// </summary>
            public int CompletedLevels()
            {
                // Counts completed tiers, not distinct levels: one level done on two tiers adds 2.
                var completedLevels = 0;
                for (var i = 0; i < this.levels.Count; i++)
                {
                    completedLevels += this.levels[i].Count;
                }

                return completedLevels;
            }

            /// <summary>
            /// Returns the chapters of a location.
            /// </summary>
            public int CompletedChapters()
            {
                // Only the boss level's tiers are grouped into chapters; see
                // Level.CompletedChapters.
                var completedChapters = 0;
                for (var i = 0; i < this.levels.Count; i++)
                {
                    if (this.levels[i].Id == 5) // level bossfight
                    {
                        completedChapters += this.levels[i].CompletedChapters();
                    }
                }

                return completedChapters;
            }

            #region IXmlSavable

            public const string LocationFileName = "LocationFile";
            /// <summary>
            /// XML node name for each location entry.
            /// </summary>
            public const string LocationKeyword = "Location";

            private const string IdProperty = "Id";
            private const string LevelListProperty = "LevelList";

            public void SetIdentifier(int identifier) { }

            public int GetIdentifier(bool tellIfIdentifierNeeded)
            {
                return -1;
            }

            public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
            {
                XmlNode node = info.SaveToXml<Location>(parentNode, LocationKeyword, this);

                if (info.Mode == LoadSaveMode.InstanceMode)
                {
                    // Id is written with invariant number formatting, so the int.Parse call in
                    // LoadFromXml, using the same format, reads it back on any machine culture.
                    node.AddAttribute(IdProperty, this.Id.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                    info.ListToXml(node, LevelListProperty, this.levels);
                }

                return node;
            }

            public void LoadFromXml(XmlNode node, XmlInfo info)
            {
                // int.Parse throws if the attribute text is not a valid integer. The level list is
                // replaced as a whole.
                this.Id = int.Parse(node.GetAttribute(IdProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                this.levels = info.ListFromXml<Level>(node, LevelListProperty);
            }

            #endregion
        }

        #endregion

        #region Level

        /// <summary>
        /// Class representing a level in the progress manager. A level can consist of multiple tiers. A tier is a difficulty of a level. 
        /// </summary>
        private class Level : IXmlSavable
        {
            // Variables
            private IList<Tier> tiers;

            /// <summary>
            /// Matched against levelId; also overwritten by SetLastPlayedLevel when this Level
            /// serves as the last-played slot.
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// Returns the amount of completed levels.
            /// </summary>
            /// <value>The amount of completed levels.</value>
            public int Count => tiers.Count;

            /// <summary>
            /// Leaves Id at -1 until LoadFromXml reads the stored value.
            /// </summary>
            public Level() : this(-1) { }

            public Level(int levelId)
            {
                this.tiers = new List<Tier>();
                this.Id = levelId;
            }

            /// <summary>
            /// A tier already in the list is refused with a warning, so Add never creates a
            /// duplicate tier.
            /// </summary>
            public void Add(int tierId)
            {
                foreach (var tier in this.tiers)
                {
                    if (tier.Id == tierId)
                    {
                        Log.Warning("You try to add an existing done tier. ID: " + tierId, false);
                        return;
                    }
                }

                this.tiers.Add(new Tier(tierId));
            }

            /// <summary>
            /// Uses tiers[0] as the last-played slot: it is created when the list is empty and
            /// otherwise only has its Id replaced.
            /// </summary>
            public void SetLastPlayedTier(int tierId)
            {
                if (this.tiers.Count <= 0)
                {
                    this.tiers.Add(new Tier(tierId));
                    return;
                }
                
                this.tiers[0].Id = tierId;
            }

            /// <summary>
            /// A tier counts as done when any stored Tier has its Id.
            /// </summary>
            public bool Done(int tierId)
            {
                foreach (var tier in this.tiers)
                {
                    if (tier.Id == tierId)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Reads tiers[0], so the list must hold at least one tier.
            /// </summary>
            public void GetLastPlayedTier(out int tierId)
            {
                tierId = this.tiers[0].Id;
            }
            
            /// <summary>
            /// Returns one above the highest completed tier id, so completing tier 2 unlocks tier
            /// 3. With no tiers the result is 1.
            /// </summary>
            public int GetMaxUnlockedTier()
            {
                int maxDoneTier = 0;
                foreach (Tier tier in tiers)
                {
                    maxDoneTier = Math.Max(maxDoneTier, tier.Id);
                }

                return maxDoneTier + 1;
            }

            /// <summary>
            /// Splits tier ids into groups of three (1 to 3, 4 to 6, and so on) and counts the
            /// groups whose three tiers are all done.
            /// </summary>
            public int CompletedChapters()
            {
                int completedChapters = 0;
                int highest = 0;
                bool[] tab;

                foreach (Tier tier in this.tiers)
                {
                    highest = MathHelper.Max(highest, tier.Id);
                }

                // The array is sized to the highest tier id, so index tier.Id - 1 stands for that
                // tier. With no tiers it is empty and the result is 0.
                tab = new bool[highest];

                // Set pass
                foreach (Tier tier in this.tiers)
                {
                    tab[tier.Id - 1] = true;
                }

                // Check if pass chapter
                for (var i = 0; i < tab.Length; i += 3)
                {
                    // The i + 2 check drops a trailing group shorter than three. Example: tiers
                    // {1, 2, 3, 5} give tab [T, T, T, F, T]. At i = 0 all three are set, so the
                    // count is 1. At i = 3, index 5 is out of range, so the total stays 1.
                    if (i + 2 < tab.Length && tab[i] && tab[i + 1] && tab[i + 2])
                    {
                        completedChapters++;
                    }
                }

                return completedChapters;
            }

            #region IXmlSavable

            public const string LevelFileKeyword = "LevelFile";
            public const string LevelKeyword = "Level";

            private const string IdProperty = "Id";
            private const string TierListProperty = "TierList";

            public void SetIdentifier(int identifier) { }

            public int GetIdentifier(bool tellIfIdentifierNeeded)
            {
                return -1;
            }

            public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
            {
                XmlNode node = info.SaveToXml<Level>(parentNode, LevelKeyword, this);

                if (info.Mode == LoadSaveMode.InstanceMode)
                {
                    node.AddAttribute(IdProperty, this.Id.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                    info.ListToXml(node, TierListProperty, this.tiers);
                }

                return node;
            }

            public void LoadFromXml(XmlNode node, XmlInfo info)
            {
                this.Id = int.Parse(node.GetAttribute(IdProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                this.tiers = info.ListFromXml<Tier>(node, TierListProperty);
            }

            #endregion
        }

        #endregion

        #region Tier
        /// <summary>
        /// Class representing a tier (/difficulty) of a level in the progress manager.
        /// </summary>
        private class Tier : IXmlSavable
        {
            /// <summary>
            /// Tier id as passed to Add or SetLastPlayedLocation; CompletedChapters expects it to
            /// be 1 or more.
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// Leaves Id at -1 until LoadFromXml reads the stored value.
            /// </summary>
            public Tier() : this(-1) { }

            public Tier(int tierId)
            {
                this.Id = tierId;
            }

            #region IXmlSavable

            public const string TierFileKeyword = "TierFile";
            public const string TierKeyword = "Tier";

            private const string IdProperty = "Id";

            public void SetIdentifier(int identifier) { }

            public int GetIdentifier(bool tellIfIdentifierNeeded)
            {
                return -1;
            }

            public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
            {
                XmlNode node = info.SaveToXml<Tier>(parentNode, TierKeyword, this);

                if (info.Mode == LoadSaveMode.InstanceMode)
                {
                    // Invariant formatting matches the int.Parse call in LoadFromXml.
                    node.AddAttribute(IdProperty, this.Id.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                }

                return node;
            }

            public void LoadFromXml(XmlNode node, XmlInfo info)
            {
                // The Id attribute is the only state a Tier saves and loads.
                this.Id = int.Parse(node.GetAttribute(IdProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }

            #endregion
        }

        #endregion
    }
}
