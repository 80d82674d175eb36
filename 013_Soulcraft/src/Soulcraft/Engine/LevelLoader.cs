using System.Collections.Generic;

using Delta.Rendering.Models;

namespace Soulcraft.Engine
{
    using Level = Delta.Rendering.Models.Level;

    public class LevelLoader
    {
        /// <summary>
        /// Dictionary of all loaded levels
        /// </summary>
        private static Dictionary<string, Level> levelMap = new Dictionary<string, Level>();

        /// <summary>
        /// Creates or retreves the already loaded version of the level
        /// </summary>
        public static Level CreateLevel(string levelName)
        {
            // Levels are cached by name for the life of the process and never removed, so every
            // caller asking for the same name shares one Level instance.
            if (levelMap.TryGetValue(levelName, out Level level))
                return level;

            level = new Level(levelName, null);
            levelMap.Add(levelName, level);

            return level;
        }
    }
}
