/*
 * Screen-space text popups, such as player names. AddStatus launches each text with a random
 * velocity from the min/max box and the shared lifetime. Render, once per frame, adds gravity,
 * moves each text and draws it with a fading alpha and a sine-shaped scale. It then removes
 * expired entries from the front of the queue. It works like the 3D manager but uses screen
 * points, with no projection or distance scaling.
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
    /// Class for controlling the text popups in the 2D space that, for example, the player names use.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class UITextManager
    {
        #region Fields
        ScaleFont font;
        Point gravity;
        Point minVelocity;
        Point maxVelocity;
        float lifetime;
        Queue<UIStatusText> statusTextQueue;
        #endregion
        #region Constructors
        /// <summary>
        /// Defaults: gravity of -0.1 on Y, X speed from 0.07 to 0.1, Y speed from 0.04 to 0.05, and
        /// a 1.5 second life.
        /// </summary>
        public UITextManager() : this(new Point(0, -0.1f), new Point(0.07f, 0.04f), new Point(0.1f, 0.05f), 1.5f) { }
        public UITextManager(Point gravity, Point minVelocity, Point maxVelocity, float lifetime)
        {
            this.font = ScaleFont.GetScaleFont(RenderLayer.Dynamic);
            this.statusTextQueue = new Queue<UIStatusText>();
            this.gravity = gravity;
            this.minVelocity = minVelocity;
            this.maxVelocity = maxVelocity;
            this.lifetime = lifetime;
        }
        #endregion
        #region Methods
        public void Preload()
        {
            font.Write(Point.Half, " ", Color.White, TextAlignmentType.Left, 1);
        }

        /// <summary>
        /// Adds a status text.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="text"></param>
        /// <param name="color"></param>
        public void AddStatus(Point position, string text, Color color, float maxScale)
        {
            // A random factor per axis. For example, 0.5 gives an X speed of 0.085 with the
            // defaults.
            float vX = RandomHelper.RandomFloat() * (maxVelocity.X - minVelocity.X) + minVelocity.X;
            float vY = RandomHelper.RandomFloat() * (maxVelocity.Y - minVelocity.Y) + minVelocity.Y;

            // Uses the constructor that starts alpha at 1. Render computes alpha from the
            // remaining life in any case.
            UIStatusText iStatusText = new UIStatusText(position, new Point(vX, vY), text, lifetime, color, maxScale);
            statusTextQueue.Enqueue(iStatusText);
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
                iStatusText.Lifetime += Time.Delta;
                iStatusText.Velocity += gravity * Time.Delta;
                // Velocity takes gravity first, then position takes the new velocity, as in the 3D
                // manager.
                iStatusText.Position += iStatusText.Velocity * Time.Delta;
                Point position = iStatusText.Position;

                if(position.X > -1 && position.X < 2 && position.Y > -1 && position.Y < 2)
                {
                    // With a 1.5 second life, alpha stays 1 until 0.5 seconds, then falls to 0.8
                    // at 0.7 seconds and to 0 at the end.
                    font.Write(position, iStatusText.Text, new Color(iStatusText.TextColor, MathHelper.Min(1, iStatusText.MaxLifetime - iStatusText.Lifetime)), TextAlignmentType.Center, iStatusText.MaxScale * MathHelper.Sin(60 + iStatusText.Lifetime / iStatusText.MaxLifetime * 120));
                }
            }

            // Front-only removal is enough because all texts share one lifetime and age together.
            while (statusTextQueue.Count > 0 && statusTextQueue.Peek().Lifetime >= statusTextQueue.Peek().MaxLifetime)
            {
                statusTextQueue.Dequeue();
            }
        }

        public void Clear()
        {
            statusTextQueue.Clear();
        }

        #endregion
    }
}
