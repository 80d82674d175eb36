namespace Soulcraft.UI.Widgets
{
    using System;
    using System.Collections.Generic;
    using Delta.Rendering.Basics.Materials;
    using Delta.Rendering.Enums;
    using Delta.Scenes.BaseUI;
    using Delta.Scenes.UserInterfaces.Controls;
    using Delta.Scenes.UserInterfaces.Designs;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Soulcraft.Helpers;

    /// <summary>
    /// The in-game soul view widget.
    /// </summary>
    public class old_SoulViewWidget : Panel
    {
        // Visuals
        #region Panel

        /// <summary>
        /// The draw layer we are drawing on.
        /// </summary>
        private RenderLayer drawLayer;

        /// <summary>
        /// Gets or sets the draw layer this element should be drawn on. Will update the background
        /// material as well as the text designs' font layer.
        /// This will lay beneath a potential MessageBox.
        /// </summary>
        /// <value>
        /// The draw layer.
        /// </value>
        public RenderLayer DrawLayer
        {
            get
            {
                return this.drawLayer;
            }

            set
            {
                this.drawLayer = value;
                // Design may be unset, so only the background's layer is guarded; the label always
                // exists once the constructor has run.
                if (this.Design != null)
                {
                    this.Design.Background.DrawLayer = this.drawLayer;
                }

                // The label text and the additive blink sit one layer above the background so they
                // draw on top of it.
                int newLayer = (int)this.drawLayer + 1;
                var textDesign = this.soulLabel.Design as TextControlDesign;
                if (textDesign != null)
                {
                    textDesign.TextDrawLayer = (RenderLayer)newLayer;
                }

                if (this.materialAdditive != null)
                {
                    this.materialAdditive.DrawLayer = (RenderLayer)newLayer;
                }
            }
        }

        #endregion

        /// <summary>
        /// The location to the left of the flask where the soul count is displayed.
        /// </summary>
        private Label soulLabel;

        /// <summary>
        /// The material used when blending an additive sprite on the widget.
        /// </summary>
        private Material2DColored materialAdditive;

        /// <summary>
        /// The material to use as a Soul icon.
        /// </summary>
        private Material2DColored soulIcon;

        /// <summary>
        /// Gets or sets a value indicating whether the next frame should have a blink.
        /// </summary>
        public bool BlinkNextFrame { get; set; }

        /// <summary>
        /// The time a blending addition elapsed.
        /// </summary>
        private float blinkTime;

        /// <summary>
        /// Gets the total soul value of the game.
        /// </summary>
        public long Soul
        {
            get
            {
                return this.soul;
            }

            private set
            {
                this.soul = value;
            }
        }

        /// <summary>
        /// The current soul.
        /// </summary>
        private long soul;

        /// <summary>
        /// A list of moving souls.
        /// </summary>
        private List<SoulTransporter> soulData;

        /// <summary>
        /// Initializes a new instance of the <see cref="old_SoulViewWidget"/> class.
        /// </summary>
        public old_SoulViewWidget()
        {
            // The panel background starts on the Object layer while the additive blink, the soul
            // icon and the label font use Hover, which keeps them above it.
            this.drawLayer = RenderLayer.Normal;
            this.soul = 0;

            this.Design = new UIElementDesign
                          {
                              Background = new Material2DColored("IngameSoul") { DrawLayer = this.drawLayer }
                          };

            this.materialAdditive = new Material2DColored("IngameSoulAdditive")
                                    {
                                        DrawLayer = RenderLayer.Overlay
                                    };
            this.soulIcon = new Material2DColored("SoulIcon") { DrawLayer = RenderLayer.Overlay };

            this.soulData = new List<SoulTransporter>();

            // The local area and the sizes below are fractions of the screen, so 0.1484375 is
            // about 15% of its width.
            this.LocalArea = new Rectangle(0f, 0f, 0.1484375f, 0.0859375f);
            this.soulLabel = new Label
                             {
                                 Design = new TextControlDesign
                                          {
                                              Background = null,
                                              Hover = null,
                                              TextFont =
                                                  Delta.Rendering.Basics.Fonts.Font.GetFont(
                                                      Delta.Rendering.Basics.Fonts.Font.GameFontName,
                                                      Delta.Rendering.Basics.Fonts.Font.GetScaledFontSize(24),
                                                      RenderLayer.Overlay),
                                              TextColor = Color.White
                                          },
                                 LocalArea =
                                     new Rectangle(0.0234375f, 0.03359375f, 0.0609375f, 0.021875f),
                                 Text = "0",
                                 TextAlignment = Delta.Rendering.Basics.Fonts.TextAlignmentType.Center
                             };
            this.Add(this.soulLabel);
        }

        /// <summary>
        /// A class for the fancy blending souls to the hud.
        /// </summary>
        private class SoulTransporter
        {
            /// <summary>
            /// The start angle.
            /// </summary>
            public float StartAngle;

            /// <summary>
            /// The angle in degrees which is the current angle are traveling.
            /// </summary>
            public float CurrentAngle;

            /// <summary>
            /// The velocity in degrees per second. Which is added to a maximum closing speed.
            /// </summary>
            public float CurrentVelocity;

            /// <summary>
            /// The radius of the circle path relative to the origin point.
            /// </summary>
            public float Radius;

            /// <summary>
            /// The amount of souls in this soul package.
            /// </summary>
            public long Souls;

            /// <summary>
            /// The center point of the circle.
            /// </summary>
            public Point Center;

            /// <summary>
            /// The name of the sound played when the soul is drawn into the hud.
            /// </summary>
            public string AddSoundName;

            /// <summary>
            /// The speed increments of the souls in each update cycle.
            /// </summary>
            public static readonly float Acceleration = 3000f;

            /// <summary>
            /// The icon size.
            /// </summary>
            public static readonly Size IconSize = new Size(0.0234375f, 0.0234375f);
        }

        /// <summary>
        /// Gets the angle based on the given x and y float. X and Y are being flipped and rotated
        /// counterclockwise depending on the resulting angle.
        /// </summary>
        /// <param name="x">The float value x.</param>
        /// <param name="y">The float value y.</param>
        /// <returns>The calculated angle in degrees.</returns>
        public float GetAngle(float x, float y)
        {
            // Adding 360 keeps the start angle positive even when Atan returns a negative result,
            // which matches the -= sweep in Tick.
            return MathHelper.Atan(y, x) + 360f;
        }

        /// <summary>
        /// Gets a point on the given circle with the given angle in degrees. Angle is being rotated
        /// counterclocwise. So use negative values to rotate the projected point clockwise.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="radius">The radius of the circle the point should be projected on.</param>
        /// <returns>
        /// The projected point.
        /// </returns>
        public Point GetCirclePoint(float angle, float radius)
        {
            float x = MathHelper.Cos(angle) * radius;
            // Y is negated because screen Y grows downward, so a positive angle still turns
            // counterclockwise on screen.
            float y = -MathHelper.Sin(angle) * radius;
            return new Point(x, y);
        }
        
        /// <summary>
        /// Adds a flying soul on its way into the HUD.
        /// </summary>
        /// <param name="position">The start position.</param>
        /// <param name="addSoundName">Name of the sound played when the soul is drawn into the hud.</param>
        /// <param name="soulValue">The soul value.</param>
        public void AddSoul(Point position, long soulValue, string addSoundName)
        {
            // AB = A - B - At first we need the direction (possibly normalized first).
            Point axis = this.soulLabel.DrawingArea.Center - position;

            // 90 degrees seems to fit perfectly.
            float angle = 45f + 45f;

            // At second we want to get the length of the triangles path based on the arbitrary angle
            // <length = root(lengthSquared(axis) / (1 - 2 * cos(angle)))>.
            float length =
                (float)Math.Sqrt(axis.LengthSquared / (1d - (2 * Math.Cos(angle))));

            // And at third we need to rotate the point around the axis at half of the desired angle.
            Point movePoint = AngleHelper.RotateAroundAxis(
                this.soulLabel.DrawingArea.Center, position, (180f - angle) * 0.5f);

            // Normalize the point.
            movePoint /= movePoint.Length;

            // Multiply with length and move position by vector.
            movePoint *= length;
            // Y is flipped only so the start angle is measured in the same orientation
            // GetCirclePoint uses, and it is flipped back right after so Center is computed in
            // screen space.
            movePoint.Y *= -1f;

            // The angle runs from the circle center back to the start position, so at that angle
            // the icon is drawn exactly where the soul was spawned.
            float initialAngle = this.GetAngle(-movePoint.X, -movePoint.Y);
            movePoint.Y *= -1f;
            this.soulData.Add(
                new SoulTransporter
                {
                    CurrentAngle = initialAngle,
                    StartAngle = initialAngle,
                    CurrentVelocity = 50f,
                    Radius = MathHelper.Min(movePoint.Length, 1f),
                    Souls = soulValue,
                    Center = position + movePoint,
                    AddSoundName = addSoundName
                });
        }

        /// <summary>
        /// Updates the last soul package that was added with an updated value.
        /// </summary>
        /// <param name="newSoulValue">The new soul value.</param>
        public void UpdateLastAddedSoul(long newSoulValue)
        {
            // With no pending souls this call does nothing, and the new value only replaces the
            // amount carried by the most recent package.
            if (this.soulData.Count >= 1)
            {
                this.soulData[this.soulData.Count - 1].Souls = newSoulValue;
            }
        }

        /// <summary>
        /// Update and Draw the SoulViewWidget.
        /// </summary>
        public void Tick()
        {
            // Update and Draw run before the flying souls, so the icons and the blink are drawn
            // over the panel.
            base.Update();

            base.Draw();

            // Velocity grows by 3000 degrees per second each second, starting from 50, so souls
            // speed up as they fly.
            float velocityDelta = SoulTransporter.Acceleration * BralaVan.Time.Delta;
            for (int i = 0; i < this.soulData.Count; i++)
            {
                this.soulData[i].CurrentVelocity += velocityDelta;
                this.soulData[i].CurrentAngle -= this.soulData[i].CurrentVelocity *
                                                 BralaVan.Time.Delta;
                var drawRect = new Rectangle(
                    this.soulData[i].Center
                    + this.GetCirclePoint(
                          this.soulData[i].CurrentAngle, this.soulData[i].Radius)
                    - (Point)SoulTransporter.IconSize, SoulTransporter.IconSize);
                this.soulIcon.Draw(drawRect, 0f);

                // A soul is delivered once it has swept more than 100 degrees from its start
                // angle, and only then does its value join the total.
                if (Math.Abs(this.soulData[i].CurrentAngle - this.soulData[i].StartAngle) > 100f)
                {
                    this.Soul += this.soulData[i].Souls;
                    this.soulLabel.Text = ValueHelper.GetValue(this.soul, 2);

                    // An empty sound name means no sound plays when the soul arrives.
                    if (this.soulData[i].AddSoundName != "")
                    {
                        Engine.Sound.Play(this.soulData[i].AddSoundName);
                    }

                    // Removing an item while looping forward skips the next soul for this frame;
                    // it moves again on the next tick.
                    this.soulData.RemoveAt(i);
                    this.BlinkNextFrame = true;
                }
            }

            // Check if we still have an addition to draw.
            if (this.BlinkNextFrame && this.materialAdditive != null)
            {
                // Opacity fades from 1 to 0 over 0.1 seconds, so after 0.05 seconds it is (0.1 -
                // 0.05) * 10 = 0.5.
                float blendTransparency = (0.1f - this.blinkTime) * 10f;
                this.materialAdditive.BlendColor = new Color(Color.White, blendTransparency);
                this.materialAdditive.Draw(this.LocalArea, 0f);
                this.blinkTime += BralaVan.Time.Delta;

                // Check if the addition is done.
                if (this.blinkTime > 0.1f)
                {
                    this.BlinkNextFrame = false;
                    this.blinkTime = 0f;
                }
            }
        }

        /// <summary>
        /// Reset soul viewwidget values to game start condition.
        /// </summary>
        public void Reset()
        {
            // In-flight souls are dropped without being counted, and the blink state is left as it
            // was.
            this.soulData.Clear();
            this.soul = 0;
            this.soulLabel.Text = "0";
        }
    }
}
