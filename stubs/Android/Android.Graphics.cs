// Stands in for the Android host: android.graphics, with images decoded by StbImageSharp.
using System;
using System.IO;
using StbImageSharp;

namespace Android.Graphics
{
	public enum Format
	{
		Rgba8888 = 1,
	}

	public struct Color
	{
		private readonly int argb;

		private Color(int argb)
		{
			this.argb = argb;
		}

		public static Color Argb(int alpha, int red, int green, int blue)
		{
			return new Color((alpha & 255) << 24 | (red & 255) << 16 | (green & 255) << 8 | (blue & 255));
		}

		public int ToArgb()
		{
			return argb;
		}

		public static int GetAlphaComponent(int color) { return (color >> 24) & 255; }

		public static int GetRedComponent(int color) { return (color >> 16) & 255; }

		public static int GetGreenComponent(int color) { return (color >> 8) & 255; }

		public static int GetBlueComponent(int color) { return color & 255; }
	}

	public class Point : Java.Lang.Object
	{
		public Point(int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X { get; set; }
		public int Y { get; set; }
	}

	public sealed class Rect : Java.Lang.Object
	{
		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public int Left { get; }
		public int Top { get; }
		public int Right { get; }
		public int Bottom { get; }

		public int Width() { return Right - Left; }

		public int Height() { return Bottom - Top; }

		public override string ToString()
		{
			return "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")";
		}
	}

	public class Canvas : Java.Lang.Object
	{
	}

	/// <summary>
	/// An image in memory, one ARGB int a pixel.
	/// </summary>
	public sealed class Bitmap : Java.Lang.Object
	{
		private readonly int[] pixels;

		internal Bitmap(int width, int height, bool hasAlpha, int[] pixels)
		{
			Width = width;
			Height = height;
			HasAlpha = hasAlpha;
			this.pixels = pixels;
		}

		public int Width { get; }

		public int Height { get; }

		public bool HasAlpha { get; }

		/// <summary>
		/// Copies the ARGB values of a rectangle of the image into the array, row by row, each row
		/// starting stride entries after the last.
		/// </summary>
		public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > Width || y + height > Height)
				throw new ArgumentException("x, y, width and height must lie inside the bitmap");
			for (int row = 0; row < height; row++)
				Array.Copy(this.pixels, (y + row) * Width + x, pixels, offset + row * stride, width);
		}

		/// <summary>
		/// Makes a copy of the image at another size. Filtering takes the mean of the source pixels
		/// each new pixel covers; without it the nearest pixel is taken.
		/// </summary>
		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			if (dstWidth <= 0 || dstHeight <= 0)
				throw new ArgumentException("width and height must be > 0");
			var result = new int[dstWidth * dstHeight];
			for (int dy = 0; dy < dstHeight; dy++)
			{
				int y0 = dy * src.Height / dstHeight;
				int y1 = filter ? Math.Max(y0 + 1, (dy + 1) * src.Height / dstHeight) : y0 + 1;
				for (int dx = 0; dx < dstWidth; dx++)
				{
					int x0 = dx * src.Width / dstWidth;
					int x1 = filter ? Math.Max(x0 + 1, (dx + 1) * src.Width / dstWidth) : x0 + 1;
					long a = 0, r = 0, g = 0, b = 0;
					for (int sy = y0; sy < y1; sy++)
						for (int sx = x0; sx < x1; sx++)
						{
							int p = src.pixels[sy * src.Width + sx];
							a += (p >> 24) & 255;
							r += (p >> 16) & 255;
							g += (p >> 8) & 255;
							b += p & 255;
						}
					int n = (y1 - y0) * (x1 - x0);
					result[dy * dstWidth + dx] = (int)(a / n) << 24 | (int)(r / n) << 16 | (int)(g / n) << 8 | (int)(b / n);
				}
			}
			return new Bitmap(dstWidth, dstHeight, src.HasAlpha, result);
		}
	}

	public static class BitmapFactory
	{
		/// <summary>
		/// Decodes a PNG, JPEG, BMP, GIF or TGA image; answers null when the data is no image.
		/// </summary>
		public static Bitmap DecodeStream(Stream stream)
		{
			ImageResult image;
			try
			{
				image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return null;
			}
			var pixels = new int[image.Width * image.Height];
			byte[] data = image.Data;
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = data[i * 4 + 3] << 24 | data[i * 4] << 16 | data[i * 4 + 1] << 8 | data[i * 4 + 2];
			bool hasAlpha = image.SourceComp == ColorComponents.GreyAlpha || image.SourceComp == ColorComponents.RedGreenBlueAlpha;
			return new Bitmap(image.Width, image.Height, hasAlpha, pixels);
		}
	}
}
