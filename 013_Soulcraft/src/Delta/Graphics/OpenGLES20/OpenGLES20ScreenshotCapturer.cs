/*
 * Captures the current viewport: MakeScreenshot reads the framebuffer as packed RGB bytes with
 * GL.ReadPixels and turns each pixel into a Color with channels scaled to 0..1. Any exception is
 * logged, not thrown.
 */
using System;
using OpenTK.Graphics.ES20;

using Android.Runtime;
using BralaVan;
using Delta.Utilities.Helpers;
using System.Drawing;
using Delta.Utilities.Datatypes;
using Delta.ContentSystem.Graphics.Images;
using Color=Delta.Utilities.Datatypes.Color;
using Delta.Graphics.BaseOpenGL;
using Size = Delta.Utilities.Datatypes.Size;

namespace Delta.Graphics.OpenGLES20
{
	/// <summary>
	/// Provides methods to create screenshots in an OpenGLES20 environment.
	/// </summary>
    [Preserve(AllMembers = true)]
	class OpenGLES20ScreenshotCapturer : ScreenshotCapturer
	{
        /// <summary>
        /// Bytes per pixel in the RGB read, also used as the stride between pixels.
        /// </summary>
        const int ColorOffset = 3;

		/// <summary>
        /// Reads the pixels of the current viewport into a color array.
        /// </summary>
        public override void MakeScreenshot()
        {
            if (!CapturingAllowed)
                return; //Don't call GL functions when capturing is disabled
            try
            {
                int imageWidth = Application.Window.ViewportPixelWidth;
                int imageHeight = Application.Window.ViewportPixelHeight;

                // For an 800x480 viewport this is 1,152,000 bytes.
                byte[] buffer = new byte[imageWidth * imageHeight * ColorOffset];

                // ReadPixels starts at the lower-left corner, so row h = 0 is the bottom of the
                // screen.
                GL.ReadPixels<byte>(0, 0, imageWidth, imageHeight, All.Rgb, All.UnsignedByte, buffer);
                Color[] colors = new Color[imageWidth * imageHeight];

                for (int h = 0; h < imageHeight; ++h)
                {
                    for (int w = 0; w < imageWidth; ++w)
                    {
                        // For w = 2 and h = 1 in an 800-wide image, the pixel starts at byte (800
                        // + 2) * 3 = 2406.
                        int x = (h * imageWidth + w) * ColorOffset;

                        // Bytes are scaled to 0..1, so 255 gives 1.0 and 128 about 0.502.
                        float r = buffer[x] / 255f;
                        float g = buffer[x + 1] / 255f;
                        float b = buffer[x + 2] / 255f;

                        colors[(h * imageWidth) + w] = new Color(r, g, b);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Info("Failed to save Screenshot: " + e);
            }
        }
    }
}
