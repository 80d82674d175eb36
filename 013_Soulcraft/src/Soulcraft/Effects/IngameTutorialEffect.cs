using BralaVan;
using Delta.Rendering.Basics.Fonts;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine;

namespace Soulcraft.Effects
{
    /// <summary>
    /// The task of a tutorial quest, written at the top of the screen while the quest runs. With
    /// an <see cref="ActiveTime"/> above zero the text stays only that many seconds more, as the
    /// "completed" text does.
    /// </summary>
    public class IngameTutorialEffect : IPreloadable<PreloadData>
    {
        #region ----- Private Properties -----
        const int FontSize = 24;
        /// <summary>
        /// Height of the text's center, in screen units from the top of the screen.
        /// </summary>
        const float TopOffset = 0.1f;

        Font font;
        bool isPlaying;
        #endregion

        #region ----- Public Properties -----
        public string MessageText { get; set; }

        /// <summary>
        /// Seconds the text still stays; zero keeps it until it is deactivated.
        /// </summary>
        public float ActiveTime { get; set; }
        #endregion

        #region ----- Contructor -----
        public IngameTutorialEffect()
        {
            MessageText = "";
            ActiveTime = 0.0f;
        }
        #endregion

        #region ----- Public Methods -----
        public void LoadResources()
        {
            font = SoulcraftFont.GetFont(FontSize);
        }

        public void Activate()
        {
            isPlaying = true;
        }

        public void Deactivate()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Draws the text and counts down a set active time.
        /// </summary>
        public void UpdateAndRender()
        {
            if (!isPlaying)
            {
                return;
            }

            if (font == null)
            {
                LoadResources();
            }

            font.Write(new Point(Screen.Area.Center.X, Screen.Area.Top + TopOffset), MessageText, Color.White);

            if (ActiveTime > 0.0f)
            {
                ActiveTime -= Time.Delta;
                if (ActiveTime <= 0.0f)
                {
                    ActiveTime = 0.0f;
                    isPlaying = false;
                }
            }
        }

        /// <summary>
        /// The text needs only its font, which LoadResources creates.
        /// </summary>
        public void GetPreloadData(PreloadData data)
        {
            LoadResources();
        }
        #endregion
    }
}
