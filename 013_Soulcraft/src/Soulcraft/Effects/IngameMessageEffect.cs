using BralaVan;
using Delta.Rendering.Basics.Fonts;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine;

namespace Soulcraft.Effects
{
    /// <summary>
    /// A message written large across the screen (quest given or solved, level up, victory):
    /// it fades in, stays for its active time and fades out. The look comes from an
    /// <see cref="IngameMessageEffectParameters"/>.
    /// </summary>
    public class IngameMessageEffect : IPreloadable<PreloadData>
    {
        #region ----- Private Properties -----
        /// <summary>
        /// Seconds the message takes to fade in and to fade out.
        /// </summary>
        const float FadeTime = 0.25f;
        /// <summary>
        /// Offset of the glow copy of the text, in screen units.
        /// </summary>
        const float GlowOffset = 0.002f;

        IngameMessageEffectParameters parameters;
        Font font;
        float currentTime;
        bool isPlaying;
        #endregion

        #region ----- Public Properties -----
        /// <summary>
        /// The text shown.
        /// </summary>
        public string MessageText { get; set; }

        /// <summary>
        /// True when no message is being shown, so the next one can be loaded.
        /// </summary>
        public bool IsFinished
        {
            get { return !isPlaying; }
        }
        #endregion

        #region ----- Contructor -----
        /// <summary>
        /// Creates the effect with a white message shown for two seconds.
        /// </summary>
        public IngameMessageEffect()
        {
            parameters = new IngameMessageEffectParameters
            {
                FontColor = Color.White,
                FontSize = 32,
                GlowColor = Color.Black,
                MessageText = "",
                Width = 1.0f,
                VerticalOffset = 0.0f,
                ActiveTime = 2.0f,
            };
            MessageText = "";
        }
        #endregion

        #region ----- Public Methods -----
        /// <summary>
        /// Creates the font of the current parameters.
        /// </summary>
        public void LoadResources()
        {
            font = SoulcraftFont.GetFont(parameters.FontSize);
        }

        /// <summary>
        /// Takes the look and the text of the given parameters.
        /// </summary>
        public void Load(IngameMessageEffectParameters setParameters)
        {
            parameters = setParameters;
            MessageText = setParameters.MessageText;
            LoadResources();
        }

        public void Activate()
        {
            isPlaying = true;
            currentTime = 0;
        }

        public void Deactivate()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Stops the message and rewinds it, so the next Activate starts it from the beginning.
        /// </summary>
        public void Reset()
        {
            isPlaying = false;
            currentTime = 0;
        }

        /// <summary>
        /// Draws the message at the fade of its current time and advances the time.
        /// </summary>
        public void UpdateAndRender()
        {
            if (!isPlaying)
            {
                return;
            }

            if (currentTime > parameters.ActiveTime + 2 * FadeTime)
            {
                isPlaying = false;
                return;
            }

            float alpha = 1.0f;
            if (currentTime < FadeTime)
            {
                alpha = currentTime / FadeTime;
            }
            else if (currentTime > parameters.ActiveTime + FadeTime)
            {
                alpha = 1.0f - (currentTime - parameters.ActiveTime - FadeTime) / FadeTime;
            }

            if (font == null)
            {
                LoadResources();
            }

            Point position = new Point(Screen.Area.Center.X, Screen.Area.Center.Y + parameters.VerticalOffset);
            font.Write(position + new Point(GlowOffset, GlowOffset), MessageText, new Color(parameters.GlowColor, alpha));
            font.Write(position, MessageText, new Color(parameters.FontColor, alpha));

            currentTime += Time.Delta;
        }

        /// <summary>
        /// The message needs only its font, which LoadResources creates.
        /// </summary>
        public void GetPreloadData(PreloadData data)
        {
            LoadResources();
        }
        #endregion
    }
}
