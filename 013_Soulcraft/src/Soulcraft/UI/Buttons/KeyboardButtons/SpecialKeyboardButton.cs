/*
 * An on-screen keyboard key that can show either a special design or an abc design. Both designs
 * are built in the constructor with the layer known then, and the special one is shown first.
 * Setting IsAbc swaps Design between the two, doing nothing when the value is unchanged. Setting
 * Layer passes the new layer to the base and into the abc design's materials, rebuilding its font
 * one layer higher. Preload adds the abc design's materials and font to whatever the base preload
 * covers, so they are ready before the key is switched to abc.
 */
using Delta.Rendering.Basics.Fonts;
using Soulcraft.Engine;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Enums;
using Soulcraft.I18n;

namespace Soulcraft.UI.Buttons.KeyboardButtons
{
    /// <summary>
    /// A special key button on the on-screen keyboard
    /// </summary>
    public class SpecialKeyboardButton : Button
    {
        /// <summary>
        /// Indicates wether the button is displaying abc
        /// </summary>
        private bool isAbc;

        /// <summary>
        /// The design for when abc is displayed
        /// </summary>
        private TextControlDesign abcDesign;
        /// <summary>
        /// The design for when "shift" is displayed
        /// </summary>
        private TextControlDesign specialDesign;

        /// <summary>
        /// Gets or sets the RenderLayer that this button is drawn on
        /// </summary>
        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }

            set
            {
                // Only a real change does any work, so setting the same layer again does not
                // rebuild the font.
                if (base.Layer != value)
                {
                    base.Layer = value;

                    // Each part is null-checked, so the setter also works while the abc design or
                    // one of its materials is missing.
                    if (abcDesign != null)
                    {
                        if (abcDesign.Background != null)
                        {
                            abcDesign.Background.DrawLayer = value;
                        }

                        if (abcDesign.Hover != null)
                        {
                            abcDesign.Hover.DrawLayer = value;
                        }

                        if (abcDesign.Pressed != null)
                        {
                            abcDesign.Pressed.DrawLayer = value;
                        }

                        if (abcDesign.DisabledBackground != null)
                        {
                            abcDesign.DisabledBackground.DrawLayer = value;
                        }

                        if (abcDesign.TextFont != null)
                        {
                            // The font is recreated rather than moved, at the next RenderLayer
                            // value above the background so text draws over it, with a fixed
                            // scaled size of 24.
                            abcDesign.TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(24), value + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets wether the button displays abc
        /// </summary>
        public bool IsAbc
        {
            get
            {
                return isAbc;
            }

            set
            {
                // Swapping only on change keeps the initial state consistent: isAbc starts false
                // with specialDesign shown, so setting false again changes nothing.
                if (isAbc != value)
                {
                    isAbc = value;

                    // True selects the abc design and false the special design; the designs
                    // themselves are not rebuilt here.
                    if(isAbc)
                    {
                        Design = this.abcDesign;
                    }
                    else
                    {
                        Design = this.specialDesign;
                    }
                }
            }
        }

        public SpecialKeyboardButton()
        {
            Identifier = "SpecialKeyboardButton";
            this.LocalArea = new Delta.Utilities.Datatypes.Rectangle(0f, 0f, 0.078125f, 0.05859375f);

            // Starts false to match the special design assigned a few steps later.
            this.isAbc = false;

            // All materials take the layer current at construction, and the font uses that layer
            // plus one so text renders above the key background; the disabled background reuses
            // the normal material.
            this.specialDesign =
                new TextControlDesign()
                {
                    Background = new Material2DColored("KeyboardSpecialNormal")
                    {
                        DrawLayer = Layer,
                    },

                    Hover = new Material2DColored("KeyboardSpecialMouseover")
                    {
                        DrawLayer = Layer,
                    },

                    Pressed = new Material2DColored("KeyboardSpecialPressed")
                    {
                        DrawLayer = Layer,
                    },

                    DisabledBackground = new Material2DColored("KeyboardSpecialNormal")
                    {
                        DrawLayer = Layer,
                    },

                    TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(FontSize), Layer + 1),
                    TextColor = Color.White,
                    DisabledTextColor = Color.Grey,
                };

            // The special design is shown before the abc design even exists, so the key starts in
            // its special look.
            Design = this.specialDesign;

            // Built the same way as the special design with the abc materials, and later kept on
            // the current layer by the Layer setter.
            this.abcDesign =
                new TextControlDesign()
                {
                    Background = new Material2DColored("KeyboardABCNormal")
                    {
                        DrawLayer = Layer,
                    },

                    Hover = new Material2DColored("KeyboardABCMouseover")
                    {
                        DrawLayer = Layer,
                    },

                    Pressed = new Material2DColored("KeyboardABCPressed")
                    {
                        DrawLayer = Layer,
                    },

                    DisabledBackground = new Material2DColored("KeyboardABCNormal")
                    {
                        DrawLayer = Layer,
                    },

                    TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(FontSize), Layer + 1),
                    TextColor = Color.White,
                    DisabledTextColor = Color.Grey,
                };
        }

        /// <summary>
        /// Prebuilds everything that is required for this UIElement
        /// and writes it into the Preloader class
        /// </summary>
        public override void Preload()
        {
            // The base preload runs first, then the abc design's parts are added by material name,
            // each skipped if null.
            base.Preload();

            if (abcDesign != null)
            {
                if (abcDesign.Background != null)
                {
                    Preloader.PreloadMaterial(abcDesign.Background.Name);
                }

                if (abcDesign.Hover != null)
                {
                    Preloader.PreloadMaterial(abcDesign.Hover.Name);
                }

                if (abcDesign.Pressed != null)
                {
                    Preloader.PreloadMaterial(abcDesign.Pressed.Name);
                }

                if (abcDesign.DisabledBackground != null)
                {
                    Preloader.PreloadMaterial(abcDesign.DisabledBackground.Name);
                }

                if (abcDesign.TextFont != null)
                {
                    // Writing a single space at Point.Zero uses the abc font once as part of
                    // preloading.
                    abcDesign.TextFont.Write(Point.Zero, " ");
                }
            }
        }
    }
}
