using System.IO;
using Delta.Utilities.Datatypes;
using StbImageWriteSharp;

namespace Delta.Platforms.Windows
{
    /// <summary>
    /// Saves pixels as image files.
    /// </summary>
    public static class BitmapHelper
    {
        private const int JpgQuality = 90;

        /// <summary>
        /// Saves width x height pixels, row after row, as a JPEG file. Pixels read from the
        /// bottom row upward, as OpenGL gives them, are flipped into place.
        /// </summary>
        public static void SaveJpg(int width, int height, string filename, Color[] pixels, bool flipVertically)
        {
            byte[] rgb = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                int sourceRow = flipVertically ? height - 1 - y : y;
                for (int x = 0; x < width; x++)
                {
                    Color pixel = pixels[sourceRow * width + x];
                    int offset = (y * width + x) * 3;
                    rgb[offset] = pixel.RedByte;
                    rgb[offset + 1] = pixel.GreenByte;
                    rgb[offset + 2] = pixel.BlueByte;
                }
            }
            using (FileStream stream = File.Create(filename))
            {
                new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, stream, JpgQuality);
            }
        }
    }
}
