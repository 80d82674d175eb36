/*
 * Draws short strings of digits, unit letters and status icons from one image material per
 * character, with one shared font object per render layer. GetScaleFont creates each layer's font
 * on first request. Write places glyphs left to right, moving by each glyph's pixel width times
 * scale/1024. It either draws each glyph at once or, when mesh gather mode is on, queues the draw
 * in a static list. DrawCachedFonts must be called later to draw that queue and empty it.
 * Characters without a glyph draw nothing and move the position by a fixed space width.
 */
using System.Collections.Generic;

namespace Soulcraft.Engine
{
    public class ScaleFont
    {
        /// <summary>
        /// Advance in unscaled pixels for any character that has no glyph, space included.
        /// </summary>
        private const float SpacePixelWidth = 32f;
        /// <summary>
        /// Turns the caller's scale into draw units: a 64 pixel wide glyph at scale 16 advances 64
        /// * 16 / 1024 = 1.
        /// </summary>
        private const float FontSizeScaler = 1f / 1024f;

        private Delta.Rendering.Basics.Materials.Material2DColored[] glyphs;

        /// <summary>
        /// Shared by every font and layer: Write fills it in gather mode and DrawCachedFonts
        /// empties it.
        /// </summary>
        public static List<ScaleFontDrawCall> cachedFontDrawCalls = new List<ScaleFontDrawCall>();
        /// <summary>
        /// One slot per RenderLayer value, indexed by the enum's integer value.
        /// </summary>
        private static ScaleFont[] instances;

        public static ScaleFont GetScaleFont(Delta.Rendering.Enums.RenderLayer layer)
        {
            if (instances == null)
            {
                // Sized from the number of RenderLayer values, so indexing by (int)layer requires
                // the layer values to run from zero up to below that count.
                instances = new ScaleFont[Delta.Utilities.Helpers.EnumHelper.GetCount(layer)];
            }
            if (instances[(int)layer] == null)
            {
                instances[(int)layer] = new ScaleFont(layer);
            }
            return instances[(int)layer];
        }

        /// <summary>
        /// Private, so instances come only from GetScaleFont, one per layer.
        /// </summary>
        private ScaleFont(Delta.Rendering.Enums.RenderLayer layer)
        {
            // Indexed directly by character code; only the characters assigned below get a
            // material, and every other slot stays null and is laid out as a space.
            this.glyphs = new Delta.Rendering.Basics.Materials.Material2DColored[255];
            this.glyphs['0'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage0");
            this.glyphs['1'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage1");
            this.glyphs['2'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage2");
            this.glyphs['3'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage3");
            this.glyphs['4'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage4");
            this.glyphs['5'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage5");
            this.glyphs['6'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage6");
            this.glyphs['7'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage7");
            this.glyphs['8'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage8");
            this.glyphs['9'] = new Delta.Rendering.Basics.Materials.Material2DColored("Damage9");
            this.glyphs['K'] = new Delta.Rendering.Basics.Materials.Material2DColored("DamageK");
            this.glyphs['M'] = new Delta.Rendering.Basics.Materials.Material2DColored("DamageM");
            this.glyphs['G'] = new Delta.Rendering.Basics.Materials.Material2DColored("DamageG");
            this.glyphs['+'] = new Delta.Rendering.Basics.Materials.Material2DColored("DamagePlus");
            // 'B', 'S' and 'L' are icon glyphs that Write draws without applying the text color.
            this.glyphs['B'] = new Delta.Rendering.Basics.Materials.Material2DColored("DamageBlock");
            this.glyphs['S'] = new Delta.Rendering.Basics.Materials.Material2DColored("DamageStun");
            this.glyphs['L'] = new Delta.Rendering.Basics.Materials.Material2DColored("DamageSlow");

            // Puts every created glyph on this instance's layer; each layer's font owns its own
            // materials.
            foreach (var glyph in this.glyphs)
                if (glyph != null)
                    glyph.DrawLayer = layer;
        }

        /// <summary>
        /// Sums the same per-character advances that Write uses, so alignment matches what gets
        /// drawn; e.g. "12" with two 64 pixel glyphs at scale 32 gives 2 * 64 * 32 / 1024 = 4.
        /// </summary>
        public float TextWidth(string text, float scale)
        {
            Delta.Utilities.Datatypes.Size pixelSize = BralaVan.Screen.ToQuadraticSpace(Delta.Utilities.Datatypes.Size.One);
            scale *= FontSizeScaler;
            float textWidth = 0;
            foreach (char character in text)
            {
                // Characters above 255 never have a glyph and count as one space width.
                Delta.Rendering.Basics.Materials.Material2DColored glyph = character > 255 ? null : this.glyphs[character];

                if (glyph != null)
                {
                    textWidth += (glyph.PixelSize.Width) * scale;
                }
                else
                {
                    textWidth += SpacePixelWidth * scale;
                }
            }
            return textWidth;
        }

        /// <summary>
        /// For Left alignment, position is where the first glyph starts. Center moves x back by
        /// half the text width and y up by half a glyph height. Right moves only x back by the full
        /// width.
        /// </summary>
        public void Write(Delta.Utilities.Datatypes.Point position, string text, Delta.Utilities.Datatypes.Color textColor, Delta.Rendering.Basics.Fonts.TextAlignmentType alignment, float scale)
        {
            Delta.Utilities.Datatypes.Size pixelSize = BralaVan.Screen.ToQuadraticSpace(Delta.Utilities.Datatypes.Size.One);
            float drawScale = scale * FontSizeScaler;

            if (alignment == Delta.Rendering.Basics.Fonts.TextAlignmentType.Center || alignment == Delta.Rendering.Basics.Fonts.TextAlignmentType.Right)
            {
                // Passes the raw scale rather than drawScale because TextWidth applies
                // FontSizeScaler itself.
                float width = TextWidth(text, scale);
                if (alignment == Delta.Rendering.Basics.Fonts.TextAlignmentType.Center)
                {
                    position.X -= width / 2;
                    // Vertical centering always uses the height of the '0' glyph, whatever
                    // characters the text holds.
                    position.Y -= (glyphs['0'].PixelSize.Height) * drawScale / 2;
                }
                else
                {
                    position.X -= width;
                }

            }

            foreach (char character in text)
            {
                Delta.Rendering.Basics.Materials.Material2DColored glyph = character > 255 ? null : this.glyphs[character];

                if (glyph != null)
                {
                    switch (character)
                    {
                        // Icon glyphs keep whatever BlendColor their material already has instead
                        // of taking textColor.
                        case 'B':
                        case 'S':
                        case 'L':
                            break;
                        default:
                            // The color is set on the shared material; a queued draw call keeps
                            // its own copy of the color for gather mode.
                            glyph.BlendColor = textColor;
                            break;
                    }

                    // In gather mode the rectangle is built now from the current position, and
                    // only the drawing is deferred.
                    if (Delta.Rendering.Models.Mesh.IsGatherMode)
                    {
                        // The ScaleFontDrawCall constructor copies the material's BlendColor, so
                        // the color set just above is what this glyph is later drawn with.
                        ScaleFont.cachedFontDrawCalls.Add(new ScaleFontDrawCall(glyph, new Delta.Utilities.Datatypes.Rectangle(position, glyph.PixelSize * drawScale)));
                    }
                    else
                    {
                        glyph.Draw(new Delta.Utilities.Datatypes.Rectangle(position, glyph.PixelSize * drawScale), 0f);
                    }

                    // Moves the position by the glyph's own scaled width, so the next glyph starts
                    // at this one's right edge.
                    position.X += (glyph.PixelSize.Width) * drawScale;
                }
                else
                {
                    position.X += SpacePixelWidth * drawScale;
                }
            }


        }

        /// <summary>
        /// Puts each call's stored color back onto the shared material before drawing, since later
        /// Write calls may have changed it. The list is then cleared, so each queued call is drawn
        /// once.
        /// </summary>
        public static void DrawCachedFonts()
        {
            foreach (ScaleFontDrawCall drawCall in ScaleFont.cachedFontDrawCalls)
            {
                drawCall.material.BlendColor = drawCall.color;
                drawCall.material.Draw(drawCall.drawArea, 0f);
            }
            ScaleFont.cachedFontDrawCalls.Clear();
        }
    }

    /// <summary>
    /// A queued glyph draw holding its material, target rectangle and the color to draw it with.
    /// </summary>
    public struct ScaleFontDrawCall
    {
        public Delta.Rendering.Basics.Materials.Material2DColored material;
        public Delta.Utilities.Datatypes.Rectangle drawArea;
        public Delta.Utilities.Datatypes.Color color;

        public ScaleFontDrawCall(Delta.Rendering.Basics.Materials.Material2DColored setMaterial, Delta.Utilities.Datatypes.Rectangle setDrawArea)
        {
            this.material = setMaterial;
            this.drawArea = setDrawArea;
            // Takes the color from the material at construction time, not at draw time.
            this.color = setMaterial.BlendColor;
        }
    }
}
