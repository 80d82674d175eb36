/*
 * An on-screen virtual stick: each Update it picks a touch or left-mouse press inside its area
 * that does not hit a registered child, fixes the stick centre, and then follows that device
 * through deviceId. While the press is held inside the area, the offset is limited to Radius and
 * Moved gets the distance, the 0 to 1 ratio and the direction; once the press ends or leaves the
 * area, Released fires unless the last position lies on a child, and tracking resets to deviceId
 * -1. The centre is the clamped press point when Setup.DynamicController is set, otherwise the
 * fixed initial position. DrawControl draws the round background at ControllerArea, blinking red
 * arrows while the stick sits near its centre, and a helper text that clears after a timer. Reset
 * returns to the idle state with the initial centre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.Scenes.BaseUI;
using Delta.Graphics;
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.Utilities.Helpers;
using BralaVan;
using Delta.Rendering.Basics.Fonts;
using Soulcraft.Engine;
using Delta.Platforms.MonoDroid;
using Delta.Rendering.Enums;

namespace Soulcraft.UI.Widgets.GameWidgets
{
    public class Controller : BaseWidget
    {
        private const int FontSize = 24;
        
        /// <summary>
        /// The default controller radius with normal screen
        /// resolution and scale.
        /// </summary>
        public static readonly float DefaultRadius = 0.08f;

        /// <summary>
        /// The default controller scale factor we use. Each device have their
        /// own resolution and scale factor. To deal with this problem, our GUI-
        /// elements are scaled that the look good. This temporary solution add one
        /// extra scale factor to have a equal controller size despitethe DPI.
        /// </summary>
        public static readonly float ScaleFactor = 5.0f / SystemInformation.DisplaySize.Width;

        /// <summary>
        /// Delegate to be called, when the stick is released.
        /// </summary>
        public delegate void ControllerCallback(Controller sender);

        /// <summary>
        /// Delegate to be called, when the stick is moved.
        /// </summary>
        public delegate void ControllerMovedCallback(Controller sender, float distance, float relativeMovementAmount, Vector direction);

        private const float DefaultWidthIn = 5.0f;

        /// <summary>
        /// Counted down by Time.Delta in Update; once used up, Text is cleared.
        /// </summary>
        private const float DefaultHelperTextTime = 15f;

        /// <summary>
        /// Both callbacks are invoked directly from Update after a null check, on the thread that
        /// runs Update.
        /// </summary>
        private ControllerCallback controllerReleasedCallback;
        private ControllerMovedCallback controllerMovedCallback;

        Material2DColored backgroundMaterial;
        Material2DColored arrowMaterial;

        Size arrowSize;

        /// <summary>
        /// -1 means no press is tracked; otherwise it holds the id of the tracked touch or of the
        /// mouse.
        /// </summary>
        int deviceId;

        /// <summary>
        /// Stick centre, around which ControllerArea and the Radius limit are built.
        /// </summary>
        Point startPosition;
        Point currentPosition;

        /// <summary>
        /// Position at which direction was last computed; it is also tested against the children on
        /// release, and it changes only while Moved has subscribers.
        /// </summary>
        Point lastPosition;

        /// <summary>
        /// Stored shifted by Radius, so the point passed to the constructor becomes the top-left
        /// corner of ControllerArea.
        /// </summary>
        Point initialStickPosition;

        /// <summary>
        /// Kept from the last frame the position changed, so a still stick reports the previous
        /// direction again.
        /// </summary>
        Vector direction;

        /// <summary>
        /// Elements whose drawn areas block stick input, so presses on them do not grab the stick.
        /// </summary>
        List<IUIElement> children;

        bool blinkArrows;

        Font textFont;
        float textVisibilityTimer;

        /// <summary>
        /// Occurs when the stick is released.
        /// </summary>
        public event ControllerCallback Released
        {
            add
            {
                // Lock-free add: the combined delegate is written only if the field still holds
                // the snapshot, and the loop retries if another thread changed it in between;
                // remove and the Moved accessors follow the same pattern.
                ControllerCallback handler = this.controllerReleasedCallback;
                ControllerCallback snapshot;
                do
                {
                    snapshot = handler;
                    handler = System.Threading.Interlocked.CompareExchange<ControllerCallback>(
                        ref this.controllerReleasedCallback, snapshot + value, snapshot);
                } while (handler != snapshot);
            }
            remove
            {
                ControllerCallback handler = this.controllerReleasedCallback;
                ControllerCallback snapshot;
                do
                {
                    snapshot = handler;
                    handler = System.Threading.Interlocked.CompareExchange<ControllerCallback>(
                        ref this.controllerReleasedCallback, snapshot - value, snapshot);
                } while (handler != snapshot);
            }
        }

        /// <summary>
        /// Occurs when the stick is moved.
        /// </summary>
        public event ControllerMovedCallback Moved
        {
            add
            {
                ControllerMovedCallback handler = this.controllerMovedCallback;
                ControllerMovedCallback snapshot;
                do
                {
                    snapshot = handler;
                    handler = System.Threading.Interlocked.CompareExchange<ControllerMovedCallback>(
                        ref this.controllerMovedCallback, snapshot + value, snapshot);
                } while (handler != snapshot);
            }
            remove
            {
                ControllerMovedCallback handler = this.controllerMovedCallback;
                ControllerMovedCallback snapshot;
                do
                {
                    snapshot = handler;
                    handler = System.Threading.Interlocked.CompareExchange<ControllerMovedCallback>(
                        ref this.controllerMovedCallback, snapshot - value, snapshot);
                } while (handler != snapshot);
            }
        }

        /// <summary>
        /// Gets or sets the layer.
        /// </summary>
        /// <value>
        /// The layer.
        /// </value>
        public override Delta.Rendering.Enums.RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                if (base.Layer != value)
                {
                    base.Layer = value;
                    // Both materials follow the new layer, and the font is rebuilt one layer
                    // higher so the text stays on top.
                    backgroundMaterial.DrawLayer = value;
                    arrowMaterial.DrawLayer = value;
                    this.textFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize((int)(FontSize * ScaleFactor)), this.Layer + 1);
                }
            }
        }

        public float Radius
        {
            get;
            private set;
        }

        public Rectangle ControllerArea
        {
            // Square with side 2 × Radius centred on startPosition; for example, centre (0.3, 0.5)
            // and Radius 0.02 give top-left (0.28, 0.48) and size 0.04.
            get { return new Rectangle(new Point(this.startPosition.X - this.Radius, this.startPosition.Y - this.Radius), new Size(this.Radius + this.Radius, this.Radius + this.Radius)); }
        }

        public string Text
        {
            get;
            set;
        }

        public Controller(Point initialStickPosition, string materialName="")
        {
            Identifier = "Controller";
            // Presses outside this 0.5 by 1 area at the origin are ignored, and leaving it ends a
            // drag.
            this.LocalArea = new Rectangle(0f, 0f, 0.5f, 1);

            deviceId = -1;

            // Example: a display width of 1280 gives ScaleFactor 5/1280 = 0.00390625, so Radius is
            // 0.08 × 0.00390625 = 0.0003125.
            Radius = DefaultRadius * ScaleFactor;

            Text = "";
            blinkArrows = false;

            this.initialStickPosition = new Point(initialStickPosition.X + Radius, initialStickPosition.Y + Radius);
            startPosition = this.initialStickPosition;
            currentPosition = Point.Zero;
            lastPosition = Point.Zero;

            this.children = new List<IUIElement>();

            // The base background is removed so only the round material marks the stick.
            base.Design.Background = null;

            // An empty name falls back to "IngameRoundarea"; the alpha comes from
            // Setup.ContollerVisibility.
            backgroundMaterial = new Material2DColored(materialName != "" ? materialName : "IngameRoundarea") { DrawLayer = this.Layer, 
                                                                                                                        BlendColor = new Color(1, 1, 1, Setup.ContollerVisibility) };

			arrowMaterial = new Material2DColored("IngameRoundareaArrow") { DrawLayer = this.Layer};
			arrowSize = new Size(0.06738281f, 0.049804688f) * ScaleFactor;

            this.textFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize((int)(FontSize * ScaleFactor)), this.Layer + 1);
            textVisibilityTimer = DefaultHelperTextTime;
        }

        public override void Preload()
        {
            base.Preload();
            if (this.backgroundMaterial != null)
				Preloader.PreloadMaterial(backgroundMaterial.Name);
        }

        /// <summary>
        /// Adds the specifie child to this widget.
        /// </summary>
        /// <param name="element">The child to add.</param>
        public void AddChild(IUIElement element)
        {
            // Null is ignored, and an element already in the list is not added twice.
            if (element == null)
                return;

            if (!this.children.Contains(element))
                this.children.Add(element);
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        protected internal override void Update()
        {
            base.Update();

            // A disabled controller neither runs its timer nor reads input, and it keeps whatever
            // tracking state it had.
            if (this.State == Delta.Scenes.Enums.ControlState.Disabled)
                return;

            // Text is cleared on the frame the timer crosses zero; after that the timer stays at
            // or below zero and never clears it again.
            if (textVisibilityTimer > 0) {
                textVisibilityTimer -= Time.Delta;

                if (textVisibilityTimer <= 0)
                {
                    Text = "";
                }
            }

            if (Input.ActiveDevice != DeviceType.Mouse)
            {
                TouchData newTouch = null;
                for (int i = 0; i < Input.Touch.ActiveButtons.Count; i++)
                {
                    var touch = (TouchData)Input.Touch.ActiveButtons[i];
                    if (touch.InputState == InputState.Pressed || touch.InputState == InputState.IsPressed)
                    {
                        if (this.DrawingArea.Intersects(touch.Position))
                        {
                            if (!IntersectsChild(touch.Position))
                            {
                                // Among pressed touches in the area, the one pressed last is
                                // tracked; the start point is set only when nothing was held
                                // before, so a held stick keeps its centre.
                                if (newTouch == null)
                                {
                                    if (this.deviceId == -1)
                                    {
                                        // The clamp keeps the whole circle inside the area;
                                        // without the dynamic setting the clamped point is then
                                        // replaced by the fixed centre.
                                        startPosition = this.ClampInputPosition(touch.Position);
                                        if (!(Setup.DynamicController))
                                        {
                                            startPosition = this.initialStickPosition;
                                        }
                                    }
                                    this.deviceId = touch.Id;
                                    newTouch = touch;
                                }
                                else
                                {
                                    if (this.deviceId == -1)
                                    {
                                        startPosition = this.ClampInputPosition(touch.Position);
                                        if (!(Setup.DynamicController))
                                        {
                                            startPosition = this.initialStickPosition;

                                        }
                                    }
                                    this.deviceId = touch.Id;
                                    newTouch = touch;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                var mouse = Input.Mouse;

                if (mouse.GetState(MouseButton.MouseLeft) == InputState.Pressed || mouse.GetState(MouseButton.MouseLeft) == InputState.IsPressed)
                {
                    if (this.DrawingArea.Intersects(mouse.Position))
                    {
                        if (!IntersectsChild(mouse.Position))
                        {
                            // Unlike the touch path, this runs on every frame the button is held
                            // over the area, so startPosition is recomputed each time and not only
                            // at the first press.
                            this.deviceId = mouse.Id;
                            startPosition = this.ClampInputPosition(mouse.Position);
                            if (!(Setup.DynamicController))
                            {
                                startPosition = this.initialStickPosition;
                            }
                        }
                    }
                }
            }

            if (this.deviceId > -1)
            {
                // This default stays when no valid input is found, and the code then falls through
                // to the release block.
                currentPosition = startPosition;

                bool validInput = false;
                if (Input.ActiveDevice != DeviceType.Mouse)
                {
                    // Yields null once the tracked touch is gone, which counts as a release.
                    TouchData touch = Input.Touch.GetActiveTouch(deviceId);

                    if (touch != null)
                    {
                        if (touch.InputState == InputState.Pressed || touch.InputState == InputState.IsPressed)
                        {
                            currentPosition = touch.Position;
                            validInput = true;
                        }
                    }
                }
                else if (Input.Mouse.GetState(MouseButton.MouseLeft) == InputState.Pressed || Input.Mouse.GetState(MouseButton.MouseLeft) == InputState.IsPressed)
                {
                    currentPosition = Input.Mouse.Position;
                    validInput = true;
                }

                if (validInput)
                {
                    // A drag that leaves the area is treated like a release.
                    if (this.DrawingArea.Intersects(currentPosition))
                    {
                        float distance = Point.Distance(startPosition, currentPosition);

                        // Limits the stick to its circle: centre (0.3, 0.5), pointer (0.4, 0.5)
                        // and Radius 0.02 give distance 0.1, which is capped to 0.02 with the
                        // position moved to (0.32, 0.5).
                        if (distance > this.Radius)
                        {
                            distance = this.Radius;

                            Vector d = new Vector(currentPosition, 0f) - new Vector(startPosition, 0f);
                            d.Normalize();

                            Point p = new Point(d.X, d.Y) * this.Radius;

                            currentPosition = startPosition + p;
                        }

                        // The arrows blink while the offset is under a fifth of Radius; with
                        // Radius 0.02, that means under 0.004.
                        if (distance < Radius * 0.2f)
                        {
                            blinkArrows = true;
                        }
                        else
                        {
                            blinkArrows = false;
                        }

                        if (this.controllerMovedCallback != null)
                        {
                            // The direction is normalised again only when the position changed,
                            // and lastPosition records that frame.
                            if (currentPosition != lastPosition)
                            {
                                direction = new Vector(currentPosition.X - startPosition.X, currentPosition.Y - startPosition.Y, 0f);
                                direction.Normalize();

                                lastPosition = currentPosition;
                            }

                            // Always in 0 to 1, because distance was capped at Radius above.
                            float amount = distance / this.Radius;
                            this.controllerMovedCallback(this, distance, amount, direction);
                        }

                        // Returning here skips the release block as long as the press is held
                        // inside the area.
                        return;
                    }
                }

                // A release whose last position lies on a child does not raise Released, but
                // tracking is still reset below.
                if (!IntersectsChild(lastPosition))
                {
                    if (this.controllerReleasedCallback != null)
                    {
                        this.controllerReleasedCallback(this);
                    }
                }

                this.deviceId = -1;
                this.blinkArrows = false;
            }
        }

        protected override void DrawControl()
        {
            base.DrawControl();
            if (backgroundMaterial != null)
                backgroundMaterial.Draw(this.ControllerArea, 0f);

            if (arrowMaterial != null)
			{
				if (blinkArrows)
				{
					// The alpha drops by (ms mod 500)/1000, up to 0.499, within each 500 ms cycle
					// and then jumps back; visibility 1 at 250 ms gives 0.75, clamped to 0 to 1.
					arrowMaterial.BlendColor = new Color(1f, 0f, 0f, MathHelper.Clamp(Setup.ContollerVisibility - ((BralaVan.Time.Milliseconds % 500) / 1000f), 0f, 1f));

					// The four arrows sit just outside the circle's top, right, bottom and left
					// edges, rotated 0, 90, 180 and 270 degrees.
					var top = new Rectangle(new Point(this.ControllerArea.Center.X - this.arrowSize.WidthHalf, this.ControllerArea.Top - this.arrowSize.Height), this.arrowSize);
					this.arrowMaterial.Draw(top, 0f);

					var right = new Rectangle(new Point(this.ControllerArea.Right, this.ControllerArea.Center.Y - this.arrowSize.HeightHalf), this.arrowSize);
					this.arrowMaterial.Draw(right, 90f);

					var bottom = new Rectangle(new Point(this.ControllerArea.Center.X - this.arrowSize.WidthHalf, this.ControllerArea.Bottom), this.arrowSize);
					this.arrowMaterial.Draw(bottom, 180f);

					var left = new Rectangle(new Point(this.ControllerArea.Left - this.arrowSize.Width, this.ControllerArea.Center.Y - this.arrowSize.HeightHalf), this.arrowSize);
					this.arrowMaterial.Draw(left, 270f);
				}
			}

            if (Text != "")
            {
                // The helper text shows only while no press is tracked or while the stick rests
                // near its centre.
                if (deviceId == -1 || blinkArrows)
                {
                    // Same size as ControllerArea, moved up by a fifth of its width so the text
                    // sits above the circle.
                    Rectangle textRectangle = new Rectangle(this.ControllerArea.Left,
                        this.ControllerArea.Top - this.ControllerArea.Size.Width * 0.2f,
                        this.ControllerArea.Size.Width,
                        this.ControllerArea.Size.Height);


                    textFont.Write(textRectangle, Text, new Color(1, 1, 1, Setup.ContollerVisibility), 0, TextAlignmentType.Center);
                }
            }
        }

        /// <summary>
        /// Clamps the specified input position to bounds defined
        /// by the border of the control.
        /// </summary>
        /// <param name="inputPosition">The input position to clamp.</param>
        /// <returns>The clamped input position.</returns>
        private Point ClampInputPosition(Point inputPosition)
        {
            // Each coordinate ends up at least Radius + 0.01 inside the drawing area; for a left
            // edge of 0 and Radius 0.02, x = 0.005 becomes 0.03, while a point exactly at Radius
            // from an edge is left unchanged.
            if (inputPosition.X < this.DrawingArea.Left + this.Radius)
                inputPosition.X = this.DrawingArea.Left + this.Radius + 0.01f;
            else if (inputPosition.X > this.DrawingArea.Right - this.Radius)
                inputPosition.X = this.DrawingArea.Right - this.Radius - 0.01f;

            if (inputPosition.Y < this.DrawingArea.Top + this.Radius)
                inputPosition.Y = this.DrawingArea.Top + this.Radius + 0.01f;
            else if (inputPosition.Y > this.DrawingArea.Bottom - this.Radius)
                inputPosition.Y = this.DrawingArea.Bottom - this.Radius - 0.01f;

            return inputPosition;
        }

        private bool IntersectsChild(Point pos)
        {
            // A linear scan in which the first child whose drawing area contains the point decides
            // the result.
            foreach(var child in this.children)
            {
                if(child.DrawingArea.Intersects(pos))
                    return true;
            }
            return false;
        }

        public void Reset()
        {
            // Reset raises no Released event and leaves blinkArrows and the text timer as they
            // are.
            this.deviceId = -1;
            this.lastPosition = Point.Zero;
            this.startPosition = this.initialStickPosition;
        }
    }
}
