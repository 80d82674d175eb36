using BralaVan;

namespace Soulcraft.Engine.Achievements
{
    /// <summary>
    /// Specifies the different types of achievement APIs.
    /// </summary>
    public enum AchievementAPIType
    {
        /// <summary>
        /// Amazon Whispersync Achievement API.
        /// </summary>
        Amazon,
        /// <summary>
        /// Google Play Services Achievement API.
        /// </summary>
        Google,
        /// <summary>
        /// Apple GameCenter Achievement API.
        /// </summary>
        Apple,
        /// <summary>
        /// Soulcraft own Achievement API.
        /// </summary>
        SoulCraft
    }
}
