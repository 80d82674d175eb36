/*
 * Reads the current viewport's pixels back from OpenGL as 8-bit RGBA bytes, turns each into a
 * Color with components scaled to 0..1, and saves them as a JPG under the next screenshot
 * filename, logging failures instead of throwing.
 */
using Delta.Utilities.Datatypes;
namespace Delta.Graphics.OpenTK
{
    using global::OpenTK.Graphics.OpenGL;
    using Delta.Utilities.Helpers;
    using BralaVan;
    using Delta.Platforms.Windows;

    using System;

    internal class OpenTKScreenshotCapturer : ScreenshotCapturer
    {
        /// <summary>
        /// Make screenshot from active graphic device view.
        /// </summary>
        public override void MakeScreenshot()
        {
            // Nothing is read or written when capturing is disallowed.
            if (!ScreenshotCapturer.CapturingAllowed)
            {
                //no screenshots allowed
                return;
            }

            try
            {
                int width = Application.Window.ViewportPixelWidth;
                int height = Application.Window.ViewportPixelHeight;

                // Four bytes per pixel, so a 640x480 viewport needs 1,228,800 bytes.
                byte[] screenshotRgba = new byte[width * height * 4];
                GL.ReadPixels(0, 0, width, height, PixelFormat.Rgba, PixelType.UnsignedByte, screenshotRgba);

                Color[] pixels = new Color[width * height];

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Rows follow OpenGL's bottom-left origin, so y = 0 is the bottom row;
                        // pixel (2, 1) at width 640 starts at byte 2568.
                        int offset = (y * width + x) * 4;
                        float r = screenshotRgba[offset];
                        float g = screenshotRgba[offset + 1];
                        float b = screenshotRgba[offset + 2];
                        float a = screenshotRgba[offset + 3];
                        pixels[y * width + x] = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
                    }
                }

                BitmapHelper.SaveJpg(width, height, GetNextFilename(), pixels, true);
            }
            catch (Exception e)
            {
                // The exception is only logged, so a failed save never reaches the caller.
                Log.Info("Failed to save Screenshot: " + e);
            }
        }
    }
}
