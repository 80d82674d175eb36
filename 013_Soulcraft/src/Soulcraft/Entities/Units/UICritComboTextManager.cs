/*
 * Shows one screen-space crit or combo text at a time. AddStatus replaces any queued text with a
 * new one at startPosition and sets the easing rate. Each Render eases the text's position towards
 * endPosition, its scale towards endScale and its alpha towards 1. Render never removes texts by
 * age. The last text stays drawn at its end point until the next AddStatus or Clear. UIStatusText
 * holds the per-text data and is also used by UITextManager.
 */
using System;
using System.Collections.Generic;
using Soulcraft.Engine;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Enums;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using BralaVan;

namespace Soulcraft.Entities.Units
{
    /// <summary>
    /// Class for controlling the text showing crit chance and combo strike.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    class UICritComboTextManager
    {
        #region Fields
        ScaleFont font;
        Point startPosition;
        Point endPosition;
        float endScale;
        float velocity;
        Queue<UIStatusText> statusTextQueue;
        #endregion
        #region Constructors
        /// <summary>
        /// Defaults: the text moves from the screen centre to (0.223, 0.346) and shrinks towards
        /// scale 0.35.
        /// </summary>
        public UICritComboTextManager() : this(new Point(.5f,.5f), new Point(.223f, .346f), .35f) { }
        public UICritComboTextManager(Point startPosition, Point endPosition, float endScale)
        {
            this.startPosition = startPosition;
            this.endPosition = endPosition;
            this.endScale = endScale;
            this.font = ScaleFont.GetScaleFont(RenderLayer.Dynamic);
            this.statusTextQueue = new Queue<UIStatusText>();
            // Initial easing rate, replaced by each AddStatus call.
            velocity = .01f;

        }
        #endregion
        #region Methods

        /// <summary>
        /// Adds a status text.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="color"></param>
        public void AddStatus(string text, Color color, Single Scale, float velocity)
        {
            // Starts at alpha 0.2, so Render fades the text in.
            UIStatusText iStatusText = new UIStatusText(this.startPosition, Point.One, text, 1, color, Scale, .2f);
            // Clearing first keeps at most one text on screen.
            this.statusTextQueue.Clear();
            this.statusTextQueue.Enqueue(iStatusText);
            this.velocity = velocity;
        }

        /// <summary>
        /// Renders all the status texts
        /// </summary>
        public void Render()
        {
            //Do not render anything when RenderUI is disabled
            if (!Setup.RenderUI) return;

            foreach (UIStatusText iStatusText in statusTextQueue)
            {
                // The lerp factor is velocity times Delta. Example: a velocity of 3 and a frame of
                // 0.016 cover 4.8% of the remaining distance per frame, so the approach slows and
                // is never exact. Alpha eases at half that rate.
                iStatusText.Position = Point.Lerp(iStatusText.Position, this.endPosition, velocity * Time.Delta);
                iStatusText.MaxScale = MathHelper.Lerp(iStatusText.MaxScale, this.endScale, velocity * Time.Delta);
                iStatusText.Transparency = MathHelper.Lerp(iStatusText.Transparency, 1, velocity / 2 * Time.Delta);

                // Texts outside the -1 to 2 window on either axis are skipped but stay queued.
                if (iStatusText.Position.X > -1 && iStatusText.Position.X < 2 && iStatusText.Position.Y > -1 && iStatusText.Position.Y < 2)
                {
                    font.Write(iStatusText.Position, iStatusText.Text, new Color(iStatusText.TextColor, iStatusText.Transparency), TextAlignmentType.Center, iStatusText.MaxScale);
                }
            }
        }

        public void Clear()
        {
            statusTextQueue.Clear();
        }

        #endregion
    }

    /// <summary>
    /// Mutable data for one screen-space popup; the managers update its position, scale and alpha
    /// in place.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class UIStatusText
    {
        #region Fields
        public Point Position;
        public Point Velocity;
        public string Text;
        public float MaxLifetime;
        public float Lifetime;
        public Color TextColor;
        public float MaxScale;
        public float Transparency;
        #endregion
        #region Constructors
        public UIStatusText(Point position, Point velocity, string text, float maxLifetime, Color textColor, float maxScale)
        {
            this.Lifetime = 0;
            this.Position = position;
            this.Velocity = velocity;
            this.Text = text;
            this.MaxLifetime = maxLifetime;
            this.TextColor = textColor;
            this.MaxScale = maxScale;
            this.Transparency = 1;
        }
        /// <summary>
        /// Like the first constructor, but the starting alpha comes from the last argument instead
        /// of 1.
        /// </summary>
        public UIStatusText(Point position, Point velocity, string text, float maxLifetime, Color textColor, float maxScale, float minTransparency)
        {
            this.Lifetime = 0;
            this.Position = position;
            this.Velocity = velocity;
            this.Text = text;
            this.MaxLifetime = maxLifetime;
            this.TextColor = textColor;
            this.MaxScale = maxScale;
            this.Transparency = minTransparency;
        }
        #endregion
    }
}
