/*
 * Hands out copies of a bold italic font at even sizes from 10 to 48, each built at a pixel size
 * scaled by the viewport width relative to 1280. The size list is built the first time Fonts is
 * read. GetFont rounds a request down to an even size, clamps it into range and returns a clone of
 * the matching font.
 */
namespace Soulcraft.Engine
{
    using System.Collections.Generic;

    using Delta.Rendering.Basics.Fonts;

    public class SoulcraftFont
    {
        const FontStyle DefaultStyle = FontStyle.Bold | FontStyle.Italic;

        const int MinFontSize = 10;
        const int MaxFontSize = 48;

        static List<int> fontSizes;

        /// <summary>
        /// fontSizes is filled before any font is made, because GetFontSize reads it while the
        /// fonts are being built.
        /// </summary>
        static List<KeyValuePair<int, Font>> Fonts
        {
            get
            {
                if (fonts == null)
                {
                    fontSizes = new List<int>();

                    for (int size = MinFontSize; size <= MaxFontSize; size += 2)
                    {
                        fontSizes.Add(size);
                    }

                    fonts = new List<KeyValuePair<int, Font>>();

                    for (int size = MinFontSize; size <= MaxFontSize; size += 2)
                    {
                        Font font = new Font("Maiandra GD", GetFontSize(size), DefaultStyle);
                        fonts.Add(new KeyValuePair<int, Font>(size, font));
                    }
                }
                return fonts;
            }
        }
        static List<KeyValuePair<int, Font>> fonts;

        public static Font GetFont(float lineHeight)
        {
            // Converts a line height in screen units to a size: 0.02 * 1024 = 20.48, truncated to
            // 20.
            return GetFont((int)(lineHeight * 1024));
        }

        public static Font GetFont(int fontSize)
        {
            // Odd sizes round down: 15 becomes 14, and -3 becomes -4 and is then clamped to 10.
            if (fontSize % 2 != 0)
            {
                --fontSize;
            }

            if (fontSize < MinFontSize)
            {
                fontSize = MinFontSize;
            }
            else if (fontSize > MaxFontSize)
            {
                fontSize = MaxFontSize;
            }

            for (int i = 0; i < Fonts.Count; i++)
            {
                if (Fonts[i].Key == fontSize)
                {
                    // Returns a clone, so callers can change their copy without affecting the
                    // cached font.
                    return Fonts[i].Value.Clone();
                }
            }
            return Font.Default.Clone();
        }

        /// <summary>
        /// Scales by viewport width / 1280 and then snaps down to the largest listed size not above
        /// the result. At width 1600, size 14 becomes 17 and snaps to 16. Results below 10 become
        /// 10, and results above 48 are returned unsnapped.
        /// </summary>
        static int GetFontSize(int originSize)
        {
            int size = (int)(originSize * (BralaVan.Application.Window.ViewportPixelWidth / 1280.0f));

            int maximum = fontSizes[fontSizes.Count - 1];

            for (int i = 0; i < fontSizes.Count; i++)
            {
                if (size < fontSizes[i])
                {
                    int previousIndex = i - 1;
                    if (previousIndex < 0)
                    {
                        previousIndex = 0;
                    }
                    size = fontSizes[previousIndex];
                    break;
                }
            }

            return size;
        }
    }
}
