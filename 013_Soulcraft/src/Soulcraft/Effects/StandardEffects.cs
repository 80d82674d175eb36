/*
 * Builds the parameter sets for on-screen messages from a few shared constants; only the color
 * tells the kinds apart. In-game messages use the smaller font and shorter time, sit above the
 * hero and carry the given text. Menu messages use the larger font and longer time, are centered
 * and carry empty text. The menu Setup methods load their parameters into an effect the caller
 * already has, while MenuLevelUpEffect returns a new animation.
 */
using Delta.Utilities.Datatypes;

namespace Soulcraft.Effects
{
    /// <summary>
    /// The looks of the game's standard messages: quest given, solved and failed, level up, and
    /// the victory, defeat and level up messages of the menu.
    /// </summary>
    public static class StandardEffects
    {
        #region ----- Private Properties -----
        /// <summary>
        /// The font sizes and active times are shared by every message of each kind, so changing
        /// one changes all of them.
        /// </summary>
        const int MessageFontSize = 32;
        const int MenuFontSize = 48;
        /// <summary>
        /// How long a message stays active.
        /// </summary>
        const float MessageActiveTime = 2.0f;
        const float MenuActiveTime = 3.0f;
        /// <summary>
        /// Ingame messages are written above the hero, in screen units from the center.
        /// </summary>
        const float MessageVerticalOffset = -0.15f;
        #endregion

        #region ----- Ingame Messages -----
        /// <summary>
        /// Gold marks a new quest.
        /// </summary>
        public static IngameMessageEffectParameters QuestGivenEffect(string text)
        {
            return CreateMessage(text, Color.Gold);
        }

        /// <summary>
        /// Light green marks a solved quest.
        /// </summary>
        public static IngameMessageEffectParameters QuestSolvedEffect(string text)
        {
            return CreateMessage(text, Color.LightGreen);
        }

        /// <summary>
        /// Light red marks a failed quest.
        /// </summary>
        public static IngameMessageEffectParameters QuestFailedEffect(string text)
        {
            return CreateMessage(text, Color.LightRed);
        }

        /// <summary>
        /// Light teal marks a level up, the same color as the menu's level up message.
        /// </summary>
        public static IngameMessageEffectParameters LevelUpEffect(string text)
        {
            return CreateMessage(text, Color.LightTeal);
        }
        #endregion

        #region ----- Menu Messages -----
        /// <summary>
        /// Victory uses gold, the same color as a new quest.
        /// </summary>
        public static void SetupMenuVictoryEffect(IngameMessageEffect effect)
        {
            effect.Load(CreateMenuMessage(Color.Gold));
        }

        /// <summary>
        /// Defeat uses light red, like a failed quest.
        /// </summary>
        public static void SetupMenuDefeatEffect(IngameMessageEffect effect)
        {
            effect.Load(CreateMenuMessage(Color.LightRed));
        }

        public static void SetupMenuLevelUpEffect(IngameMessageEffect effect)
        {
            effect.Load(CreateMenuMessage(Color.LightTeal));
        }

        /// <summary>
        /// The animated "level up" lettering of the result screen, lifted above the center.
        /// </summary>
        public static Animation2DEffect MenuLevelUpEffect()
        {
            return new Animation2DEffect("LevelUpFont", 2.0f, 0.5f, 20, new Point(0, -0.25f), 0.5f);
        }
        #endregion

        #region ----- Private Methods -----
        /// <summary>
        /// The one place that fixes the look of in-game messages: black glow, full width, raised
        /// offset. Only the text and color vary.
        /// </summary>
        private static IngameMessageEffectParameters CreateMessage(string text, Color color)
        {
            return new IngameMessageEffectParameters
            {
                FontColor = color,
                FontSize = MessageFontSize,
                GlowColor = Color.Black,
                MessageText = text,
                Width = 1.0f,
                VerticalOffset = MessageVerticalOffset,
                ActiveTime = MessageActiveTime,
            };
        }

        /// <summary>
        /// MessageText is empty here, so these parameters carry only the look: the menu font,
        /// center position and longer active time.
        /// </summary>
        private static IngameMessageEffectParameters CreateMenuMessage(Color color)
        {
            return new IngameMessageEffectParameters
            {
                FontColor = color,
                FontSize = MenuFontSize,
                GlowColor = Color.Black,
                MessageText = "",
                Width = 1.0f,
                VerticalOffset = 0.0f,
                ActiveTime = MenuActiveTime,
            };
        }
        #endregion
    }
}
