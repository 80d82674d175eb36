/*
 * A tab button that draws its own inactive look and can show a close-style icon near its right
 * edge. The IsActive flag picks the branch in DrawControl. Active tabs draw normally and, when
 * ShowBackButton is set, add backMaterial one layer above. Inactive tabs draw only the disabled
 * background and the text in the disabled colour. Any click clears ShowBackButton, so the owner
 * has to set it again each time the icon should appear.
 */
#region ===================================== USINGS =====================================

using Delta;
using Delta.InputSystem;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;

#endregion

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Description of TabButton.
    /// </summary>
    public class TabButton : Button
    {
        #region ===================================== VARIABLES =====================================

        /// <summary>
        /// Holds the icon drawn when ShowBackButton is true. It is always kept one draw layer above
        /// the button.
        /// </summary>
        private Material2DColored backMaterial;

        #endregion

        #region ===================================== PROPERTIES =====================================

        /// <summary>
        /// When the layer changes, only backMaterial is moved, to value + 1. The design materials
        /// keep the layer they got in the constructor.
        /// </summary>
        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                if (Layer != value)
                {
                    base.Layer = value;

                    if (backMaterial != null)
                    {
                        backMaterial.DrawLayer = value + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Window is active or not
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Back button is visible or not
        /// </summary>
        public bool ShowBackButton { get; set; }

        #endregion

        #region ===================================== METHODS =====================================

        /// <summary>
        /// TabButton constructor
        /// </summary>
        public TabButton()
        {
            Identifier = "TabButton";

            // IsActive is this class's own flag and is separate from the base enabled state. It
            // alone picks the branch in DrawControl.
            IsActive = true;
            ShowBackButton = false;

            LocalArea = new Rectangle(0, 0, 634 * GameSettings.PixelWidth, 96 * GameSettings.PixelHeight);

            var design = Design as TextControlDesign;

            // Background, Hover and Pressed share "TabActive", so an active tab does not change on
            // hover or press.
            design.Background = new Material2DColored("TabActive") { DrawLayer = Layer };
            design.Hover = new Material2DColored("TabActive") { DrawLayer = Layer };
            design.Pressed = new Material2DColored("TabActive") { DrawLayer = Layer };
            design.DisabledBackground = new Material2DColored("TabInactive") { DrawLayer = Layer };

            backMaterial = new Material2DColored("PopupXNormal") { DrawLayer = Layer + 1 };
        }

        /// <summary>
        /// Also registers the back icon's material name with the Preloader, next to whatever
        /// base.Preload handles.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            if (backMaterial != null)
            {
                Preloader.PreloadMaterial(backMaterial.Name);
            }
        }

        /// <summary>
        /// Disabled buttons are drawn differently
        /// </summary>
        protected override void DrawControl()
        {
            if (IsActive)
            {
                base.DrawControl();

                if (ShowBackButton && backMaterial != null)
                {
                    // The icon is a 60x60 square in scaled pixels. Its left edge sits 1.5 widths
                    // in from the drawing area's right edge, and it is centred vertically.
                    // Example: with PixelWidth 1 and Right at 634, x is 634 - 60 - 30 = 544.
                    var backRect = new Rectangle(0, 0, 60 * GameSettings.PixelWidth, 60 * GameSettings.PixelHeight);
                    var drawRect = DrawingArea;

                    backRect.Position = new Point(drawRect.Right - backRect.Size.Width - backRect.Size.WidthHalf,
                        DrawingArea.Center.Y - backRect.Size.HeightHalf);

                    backMaterial.Draw(backRect);
                }
            }
            else
            {
                // The inactive path skips base.DrawControl entirely. Each part is drawn only if
                // the design, its disabled background and its font are present.
                var design = Design as TextControlDesign;

                if (design != null)
                {
                    if (design.DisabledBackground != null)
                    {
                        design.DisabledBackground.Draw(DrawingArea);
                    }

                    if (design.TextFont != null)
                    {
                        design.TextFont.Write(DrawingArea, Text, design.DisabledTextColor, 0, TextAlignment);
                    }
                }
            }
        }
        #endregion

        #region ===================================== EVENTS =====================================

        /// <summary>
        /// Handles the click and hides the back button
        /// </summary>
        /// <param name="inputEvent"></param>
        protected override void OnClicked(Command inputEvent)
        {
            // The base click handling runs first, then the back icon is hidden.
            base.OnClicked(inputEvent);

            ShowBackButton = false;
        }

        #endregion
    }
}
