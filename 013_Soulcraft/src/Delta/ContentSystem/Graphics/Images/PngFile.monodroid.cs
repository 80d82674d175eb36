/*
 * Decodes an image file with Android's BitmapFactory and copies its pixels into a tightly packed
 * byte array. Images without alpha get 3 bytes per pixel (RGB), images with alpha get 4 (RGBA),
 * and size and alpha are reported through out parameters.
 */
using Android.Runtime;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.Images
{
    using System;
    using System.IO;
    using Android.Graphics;

    [Preserve(AllMembers = true)]
    public class PngFile
    {
        public static void GetUnCompressedData(string relativeContentPath, out Size size, out bool hasAlpha, ref byte[] data, int skipMipLevels, bool absolutePath, bool resize)
        {
            // Relative paths are turned into an SD card path first; absolute paths are used as
            // given.
            var path = absolutePath ? relativeContentPath : relativeContentPath.GetSdCardPath();

            Bitmap image = BitmapFactory.DecodeStream(FileHelper.OpenFileAsStream(path, !absolutePath));

            if (resize)
            {
                // Resizing always targets exactly 128x128 whatever the aspect ratio, so size then
                // reports 128x128.
                image = Bitmap.CreateScaledBitmap(image, 128, 128, true);
            }

            hasAlpha = image.HasAlpha;
            var w = image.Width;
            var h = image.Height;
            size = new Size(w, h);
            var bytesPerPixel = hasAlpha ? 4 : 3;

            var returnData = new byte[w * h * bytesPerPixel];

            var colors = new int[w * h];

            try
            {
                // GetPixels fills colors row by row with packed ARGB ints, using stride w. If it
                // throws, the method returns with size and hasAlpha already set and data left as
                // the caller passed it.
                image.GetPixels(colors, 0, w, 0, 0, w, h);
            }
            catch (Exception e)
            {
                Log.Warning(e.Message, false);
                return;
            }

            for (var y = 0; y < h; y++)
            {
                if (bytesPerPixel == 3)
                {
                    for (var x = 0; x < w; x++)
                    {
                        // For example, with w 10, pixel (x 3, y 2) reads colors[23] and writes
                        // bytes 69 to 71.
                        var dataIndex = (y * w + x) * 3;
                        var color = colors[y * w + x];

                        returnData[dataIndex] = (byte)Color.GetRedComponent(color);
                        returnData[dataIndex + 1] = (byte)Color.GetGreenComponent(color);
                        returnData[dataIndex + 2] = (byte)Color.GetBlueComponent(color);
                    }
                }
                else
                {
                    // Have Alpha
                    for (var x = 0; x < w; x++)
                    {
                        var dataIndex = (y * w + x) * 4;
                        var color = colors[y * w + x];

                        returnData[dataIndex] = (byte)Color.GetRedComponent(color);
                        returnData[dataIndex + 1] = (byte)Color.GetGreenComponent(color);
                        returnData[dataIndex + 2] = (byte)Color.GetBlueComponent(color);
                        returnData[dataIndex + 3] = (byte)Color.GetAlphaComponent(color);
                    }
                }
            }
            image.Dispose();
            // The caller's array is replaced rather than filled in place, so its earlier length
            // does not matter.
            data = returnData;
        }

    }
}
