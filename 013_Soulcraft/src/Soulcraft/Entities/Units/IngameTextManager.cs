/*
 * Floating 3D text popups drawn above units, such as damage numbers. AddStatus gives each text a
 * random launch velocity inside the min/max box and queues it. Render, called once a frame, adds
 * gravity, moves each text, projects it to the screen, and draws it with a fading alpha and a
 * sine-shaped scale. It then removes expired texts from the front of the queue. Every text gets
 * the same manager lifetime and all age together, so queue order matches expiry order.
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
    /// A single floating status text shown above a unit.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class IngameStatusText
    {
        #region Fields
        public Vector Position;
        public Vector Velocity;
        public string Text;
        public float MaxLifetime;
        /// <summary>
        /// Seconds elapsed since creation. Render advances it, and the text is removed once it
        /// reaches MaxLifetime.
        /// </summary>
        public float Lifetime;
        public Color TextColor;
        public float MaxScale;
        #endregion
        #region Constructors
        public IngameStatusText(Vector position, Vector velocity, string text, float maxLifetime, Color textColor, float maxScale)
        {
            this.Lifetime = 0;
            this.Position = position;
            this.Velocity = velocity;
            this.Text = text;
            this.MaxLifetime = maxLifetime;
            this.TextColor = textColor;
            this.MaxScale = maxScale;
        }
        #endregion
    }


    /// <summary>
    /// Class for controlling the ingame damage numbers above units.
    /// That is basically everything without the arcade effects and related stuff.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class IngameTextManager
    {
        #region Fields
        ScaleFont font;
        Vector gravity;
        Vector minVelocity;
        Vector maxVelocity;
        float lifetime;
        Queue<IngameStatusText> statusTextQueue;
        #endregion
        #region Constructors
        /// <summary>
        /// Defaults: gravity of -12 on Z, an upward launch between 6 and 6.5 with up to ±1 sideways
        /// drift, and a 1.5 second life.
        /// </summary>
        public IngameTextManager() : this(new Vector(0, 0, -12), new Vector(-1, -1, 6f), new Vector(1, 1,6.5f), 1.5f) { }
        public IngameTextManager(Vector gravity, Vector minVelocity, Vector maxVelocity, float lifetime)
        {
            this.font = ScaleFont.GetScaleFont(RenderLayer.Front);
            this.statusTextQueue = new Queue<IngameStatusText>();
            this.gravity = gravity;
            this.minVelocity = minVelocity;
            this.maxVelocity = maxVelocity;
            this.lifetime = lifetime;
        }
        #endregion
        #region Methods
        public void Preload()
        {
            // Issues one write of a blank string at the screen centre, so no visible text is
            // drawn.
            font.Write(Point.Half, " ", Color.White, TextAlignmentType.Left, 1);
        }

        /// <summary>
        /// Adds a status text.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="text"></param>
        /// <param name="color"></param>
        public void AddStatus(Vector position, string text, Color color, float maxScale = 1f)
        {
            // Each axis picks a random point between min and max. With the defaults, a random
            // factor of 0.5 gives a Z speed of 6.25.
            float vX = RandomHelper.RandomFloat() * (maxVelocity.X - minVelocity.X) + minVelocity.X;
            float vY = RandomHelper.RandomFloat() * (maxVelocity.Y - minVelocity.Y) + minVelocity.Y;
            float vZ = RandomHelper.RandomFloat() * (maxVelocity.Z - minVelocity.Z) + minVelocity.Z;

            IngameStatusText iStatusText = new IngameStatusText(position, new Vector(vX, vY, vZ), text, lifetime, color, maxScale);
            statusTextQueue.Enqueue(iStatusText);
        }

        /// <summary>
        /// Renders all the status texts
        /// </summary>
        public void Render()
        {
            //Do not render anything when RenderUI is disabled
            if (!Setup.RenderUI) return;

            Vector cameraPosition = BaseCamera.Current.Position;

            foreach (IngameStatusText iStatusText in statusTextQueue)
            {
                // Motion is integrated per frame: velocity takes gravity first, then position
                // takes the new velocity.
                iStatusText.Lifetime += Time.Delta;
                iStatusText.Velocity += gravity * Time.Delta;
                iStatusText.Position += iStatusText.Velocity * Time.Delta;

                // Size is inversely proportional to camera distance: 10 units gives scale 1 and 20
                // units gives 0.5.
                float scale = 10 / Vector.Distance(iStatusText.Position, cameraPosition);
                Vector position = Screen.Project(iStatusText.Position);

                //Project is replacing the z coordinate with the distance to the surface.
                if(position.X > -1 && position.X < 2 && position.Y > -1 && position.Y < 2 && position.Z > 0)
                {
                    // Alpha is min(1, remaining life). It stays fully opaque until the last
                    // second, then fades linearly. The sine argument sweeps from 60 to 180 over
                    // the lifetime.
                    font.Write(new Point(position), iStatusText.Text, new Color(iStatusText.TextColor, MathHelper.Min(1, iStatusText.MaxLifetime - iStatusText.Lifetime)), TextAlignmentType.Center, scale * iStatusText.MaxScale * MathHelper.Sin(60 + iStatusText.Lifetime / iStatusText.MaxLifetime * 120));
                }
            }

            // Only front entries are checked. This works because every text shares one lifetime
            // and was added in order.
            while (statusTextQueue.Count > 0 && statusTextQueue.Peek().Lifetime >= statusTextQueue.Peek().MaxLifetime)
            {
                statusTextQueue.Dequeue();
            }
        }

        /// <summary>
        /// Drops all pending texts at once, whatever their age.
        /// </summary>
        public void Clear()
        {
            statusTextQueue.Clear();
        }

        #endregion
    }
}
