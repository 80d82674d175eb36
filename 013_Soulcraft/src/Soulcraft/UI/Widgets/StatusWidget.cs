/*
 * Shows a small status icon whose tint reports connection state. Update picks red when offline,
 * yellow when online but not registered, and green when registered. While OnSync is set, the
 * icon's alpha pulses. A button with no backgrounds covers the widget and forwards its clicks, and
 * OnSizeChanged keeps that button the same size as the widget.
 */
using BralaVan;
using Delta.InputSystem;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Datatypes;
using Soulcraft.I18n;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Widgets
{
    public class StatusWidget 
        : BaseWidget
    {
        public bool IsOnline { get; set; }
        public bool IsRegistered { get; set; }
        public bool OnSync { get; set; }
        public event ControlInputEvent Clicked;

        Button controlButton;

        /// <summary>
        /// Seconds into the current blink cycle; it resets to 0 once it passes 0.1.
        /// </summary>
        float blinkTime;

        public StatusWidget()
        {
            Identifier = "StatusWidget";
            IsOnline = false;
            IsRegistered = false;
            OnSync = false;
            blinkTime = 0.0f;
            LocalArea = new Rectangle(0, 0, 0.03f * 1.220703125f, 0.03f * 1.220703125f);
            if (Design != null)
            {
                Design.Background = new Material2DColored("StatusEarth");
                Design.Background.DrawLayer = Layer;
            }

            controlButton = new Button();
            // The button draws nothing, so only the widget's icon is visible while the button
            // still catches clicks.
            controlButton.Design = new UIElementDesign()
            {
                Background = null,
                Hover = null,
                DisabledBackground = null
            };
            controlButton.ClickSoundName = "menu_button";
            controlButton.Clicked += OnClicked;
            Add(controlButton);

            SizeChanged += OnSizeChanged;
        }

        protected internal override void Update()
        {
            Color bgColor = Color.White;

            if (!IsOnline)
            {
                bgColor = Color.Red;
            }
            else
            {
                if (!IsRegistered)
                {
                    bgColor = Color.Yellow;
                }
                else
                {
                    bgColor = Color.Green;
                }

                if (OnSync)
                {
                    // Alpha falls linearly from 1 at blinkTime 0 towards 0 at 0.1. For example,
                    // blinkTime 0.05 gives 0.5. The cycle then restarts.
                    float fade = (0.1f - blinkTime) * 10.0f;
                    bgColor = new Color(bgColor, fade);

                    blinkTime += Time.Delta;

                    if (blinkTime > 0.1f)
                    {
                        blinkTime = 0.0f;
                    }
                }
            }

            if (Design != null && Design.Background != null)
                Design.Background.BlendColor = bgColor;

            base.Update();
        }

        /// <summary>
        /// Forwards the click with the widget as sender. If no handler is subscribed, the command
        /// is marked handled here instead.
        /// </summary>
        protected void OnClicked(BaseUIElement sender, Command e)
        {
            if (Clicked != null) Clicked(this, e);
            else e.IsHandled = true;
        }

        protected virtual void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            Size scaleSize = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);

            if (controlButton != null)
            {
                // The button is placed at the widget's origin with the full new size, so it keeps
                // covering the whole icon.
                controlButton.LocalArea = new Rectangle(Point.Zero, newSize);
            }
        }
    }
}
