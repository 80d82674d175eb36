using System;
using System.Collections.Generic;
using BralaVan;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Graphics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Basics.Fonts
{
	/// <summary>
	/// Writes text with the glyphs of a font content at a pixel size into a render layer.
	/// Widths and line heights are in screen space, from the glyph metrics scaled to the font
	/// size and the width of the viewport.
	/// </summary>
	public class Font
	{
		/// <summary>
		/// Pixel width of the design resolution font sizes are given for.
		/// </summary>
		private const float DesignPixelWidth = 1024.0f;

		/// <summary>
		/// Design font size of the default font.
		/// </summary>
		private const int DefaultFontSize = 20;

		private static readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>();

		private readonly FontData data;
		private Image image;

		/// <summary>
		/// Gets the name of the font the game writes with.
		/// </summary>
		public static string GameFontName
		{
			get { return "Maiandra GD"; }
		}

		/// <summary>
		/// Gets the game font at the default size in the text layer.
		/// </summary>
		public static Font Default
		{
			get { return GetDefaultFont(RenderLayer.Text); }
		}

		/// <summary>
		/// Gets the font content name.
		/// </summary>
		public string FontName { get; private set; }

		/// <summary>
		/// Gets the size in pixels.
		/// </summary>
		public int FontSize { get; private set; }

		/// <summary>
		/// Gets the style.
		/// </summary>
		public FontStyle Style { get; private set; }

		/// <summary>
		/// Gets the layer the text is drawn in.
		/// </summary>
		public RenderLayer DrawLayer { get; private set; }

		/// <summary>
		/// Gets the full name: font name, size, style and layer separated by '_'.
		/// </summary>
		public string Name
		{
			get { return FontName + "_" + FontSize + "_" + Style + "_" + DrawLayer; }
		}

		/// <summary>
		/// Gets the screen space distance between two lines.
		/// </summary>
		public float LineHeight
		{
			get { return data.LineHeight * PixelScale; }
		}

		/// <summary>
		/// Gets the screen space size of one pixel of the font's glyph data.
		/// </summary>
		private float PixelScale
		{
			get { return FontSize / data.Size * ScreenUnitsPerPixel; }
		}

		/// <summary>
		/// Gets the number of viewport pixels along the longer side of the screen, which spans
		/// one unit of screen space; the design width while the viewport size is not known.
		/// </summary>
		private static float PixelsPerScreenUnit
		{
			get
			{
				float pixelsPerUnit = 1.0f / Screen.ToQuadraticSpace(Size.One).Width;
				return pixelsPerUnit > 1.0f ? pixelsPerUnit : DesignPixelWidth;
			}
		}

		/// <summary>
		/// Gets the screen space size of one viewport pixel.
		/// </summary>
		private static float ScreenUnitsPerPixel
		{
			get { return 1.0f / PixelsPerScreenUnit; }
		}

		/// <summary>
		/// Creates a font of the given size and style that writes into the text layer.
		/// </summary>
		public Font(string fontName, int fontSize, FontStyle style)
			: this(fontName, fontSize, style, RenderLayer.Text)
		{
		}

		private Font(string fontName, int fontSize, FontStyle style, RenderLayer drawLayer)
		{
			FontName = fontName;
			FontSize = fontSize > 0 ? fontSize : 1;
			Style = style;
			DrawLayer = drawLayer;
			data = FontData.Get(fontName);
		}

		/// <summary>
		/// Gets the font with the name and pixel size in the layer, created once.
		/// </summary>
		public static Font GetFont(string fontName, int fontSize, RenderLayer drawLayer)
		{
			return GetFont(fontName, fontSize, default(FontStyle), drawLayer);
		}

		/// <summary>
		/// Gets the font with the name whose pixel size spans the height in screen space.
		/// </summary>
		public static Font GetFont(string fontName, float fontHeight, RenderLayer drawLayer)
		{
			return GetFont(fontName, (int)Math.Round(fontHeight * PixelsPerScreenUnit), drawLayer);
		}

		/// <summary>
		/// Gets the same font in another layer.
		/// </summary>
		public static Font GetFont(Font font, RenderLayer drawLayer)
		{
			return GetFont(font.FontName, font.FontSize, font.Style, drawLayer);
		}

		private static Font GetFont(string fontName, int fontSize, FontStyle style, RenderLayer drawLayer)
		{
			string key = fontName + "_" + fontSize + "_" + style + "_" + drawLayer;
			Font font;
			if (!fonts.TryGetValue(key, out font))
			{
				font = new Font(fontName, fontSize, style, drawLayer);
				fonts.Add(key, font);
			}
			return font;
		}

		/// <summary>
		/// Gets the game font at the default size in the layer.
		/// </summary>
		public static Font GetDefaultFont(RenderLayer drawLayer)
		{
			return GetFont(GameFontName, GetScaledFontSize(DefaultFontSize), drawLayer);
		}

		/// <summary>
		/// Scales a font size of the 1024 pixel wide design to the pixel size for the viewport.
		/// </summary>
		public static int GetScaledFontSize(int designFontSize)
		{
			return (int)Math.Round(designFontSize * PixelsPerScreenUnit / DesignPixelWidth);
		}

		/// <summary>
		/// Forgets all fonts and their glyph data, e.g. after the resolution or language changed.
		/// </summary>
		public static void Clear()
		{
			fonts.Clear();
			FontData.Clear();
		}

		/// <summary>
		/// Gets a font like this one that can be changed without changing this one.
		/// </summary>
		public Font Clone()
		{
			return new Font(FontName, FontSize, Style, DrawLayer);
		}

		/// <summary>
		/// Gets the screen space width of the text; for several lines the width of the widest.
		/// </summary>
		public float TextWidth(string text)
		{
			float widest = 0.0f;
			foreach (string line in SplitLines(text))
			{
				float width = LineWidth(line);
				if (width > widest)
				{
					widest = width;
				}
			}
			return widest;
		}

		/// <summary>
		/// Gets the screen space size the text takes.
		/// </summary>
		public Size TextSize(string text)
		{
			return new Size(TextWidth(text), SplitLines(text).Length * LineHeight);
		}

		private float LineWidth(string line)
		{
			float width = 0.0f;
			foreach (char character in line)
			{
				FontData.Glyph glyph;
				data.TryGetGlyph(character, out glyph);
				width += glyph.Advance;
			}
			return width * PixelScale;
		}

		private static string[] SplitLines(string text)
		{
			return (text ?? "").Split('\n');
		}

		/// <summary>
		/// Writes the text in white, centered on the position.
		/// </summary>
		public void Write(Point position, string text)
		{
			Write(position, text, Color.White);
		}

		/// <summary>
		/// Writes the text in the color, centered on the position.
		/// </summary>
		public void Write(Point position, string text, Color color)
		{
			Write(position, text, color, TextAlignmentType.Center, 1.0f);
		}

		/// <summary>
		/// Writes the text at the position, scaled; the alignment says which point of the text
		/// is at the position (Left and Right: the middle of that side, TopLeft: the corner, Top and
		/// Bottom: the middle of that edge).
		/// </summary>
		public void Write(Point position, string text, Color color, TextAlignmentType alignment, float scale)
		{
			Size size = TextSize(text) * scale;
			Rectangle area;
			switch (alignment)
			{
				case TextAlignmentType.TopLeft:
					area = new Rectangle(position, size);
					break;
				case TextAlignmentType.Left:
					area = new Rectangle(position.X, position.Y - size.HeightHalf, size.Width, size.Height);
					break;
				case TextAlignmentType.Right:
					area = new Rectangle(position.X - size.Width, position.Y - size.HeightHalf, size.Width, size.Height);
					break;
				case TextAlignmentType.Top:
					area = new Rectangle(position.X - size.WidthHalf, position.Y, size.Width, size.Height);
					break;
				case TextAlignmentType.Bottom:
					area = new Rectangle(position.X - size.WidthHalf, position.Y - size.Height, size.Width, size.Height);
					break;
				default:
					area = Rectangle.FromCenter(position, size);
					break;
			}
			WriteLines(area, Screen.Area, text, color, 0.0f, alignment, scale);
		}

		/// <summary>
		/// Writes the text in white from the top left corner of the screen, e.g. for debug output.
		/// </summary>
		public void WriteTopLeft(string text)
		{
			Write(Screen.Area.TopLeft, text, Color.White, TextAlignmentType.TopLeft, 1.0f);
		}

		/// <summary>
		/// Writes the text centered into the area, turned by rotation degrees.
		/// </summary>
		public void Write(Rectangle area, string text, Color color, float rotation)
		{
			Write(area, text, color, rotation, TextAlignmentType.Center);
		}

		/// <summary>
		/// Writes the text aligned into the area, turned by rotation degrees.
		/// </summary>
		public void Write(Rectangle area, string text, Color color, float rotation, TextAlignmentType alignment)
		{
			WriteLines(area, Screen.Area, text, color, rotation, alignment, 1.0f);
		}

		/// <summary>
		/// Writes the text aligned into the area; glyphs outside the clip area are cut off.
		/// </summary>
		public void Write(Rectangle area, Rectangle clipArea, string text, Color color, float rotation,
			TextAlignmentType alignment)
		{
			WriteLines(area, clipArea, text, color, rotation, alignment, 1.0f);
		}

		/// <summary>
		/// Places the lines of the text in the area by the alignment and queues one quad per
		/// glyph.
		/// </summary>
		private void WriteLines(Rectangle area, Rectangle clipArea, string text, Color color, float rotation,
			TextAlignmentType alignment, float scale)
		{
			if (string.IsNullOrEmpty(text) || !data.HasGlyphs)
			{
				return;
			}

			if (image == null && data.ImageName != "")
			{
				image = Image.Create(data.ImageName);
			}

			string[] lines = SplitLines(text);
			float lineHeight = LineHeight * scale;
			float textHeight = lines.Length * lineHeight;
			float top = area.Center.Y - textHeight * 0.5f;
			if (alignment == TextAlignmentType.TopLeft || alignment == TextAlignmentType.Top)
			{
				top = area.Top;
			}
			else if (alignment == TextAlignmentType.Bottom)
			{
				top = area.Bottom - textHeight;
			}
			Point center = area.Center;
			float sin = MathHelper.Sin(rotation);
			float cos = MathHelper.Cos(rotation);

			ShaderFeatureFlags features = ShaderFeatureFlags.UI2D | ShaderFeatureFlags.ColoredVertices;
			if (image == null)
			{
				features |= ShaderFeatureFlags.NoTexturing;
			}
			var glyphQuads = new QuadsDrawCall(DrawLayer, image, null, features, BlendMode.Translucency, color, true);
			for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
			{
				string line = lines[lineIndex];
				float lineWidth = LineWidth(line) * scale;
				float x;
				switch (alignment)
				{
					case TextAlignmentType.TopLeft:
					case TextAlignmentType.Left:
						x = area.Left;
						break;
					case TextAlignmentType.Right:
						x = area.Right - lineWidth;
						break;
					default:
						x = center.X - lineWidth * 0.5f;
						break;
				}
				float y = top + lineIndex * lineHeight;

				foreach (char character in line)
				{
					FontData.Glyph glyph;
					data.TryGetGlyph(character, out glyph);
					float advance = glyph.Advance * PixelScale * scale;
					var glyphArea = new Rectangle(x, y, advance, lineHeight);
					x += advance;
					if (glyph.UV.Width <= 0 || advance <= 0)
					{
						continue;
					}

					Rectangle uv = glyph.UV;
					if (rotation != 0.0f)
					{
						// The glyph turns around the center of the area, and around itself by the
						// same angle.
						Point offset = glyphArea.Center - center;
						glyphArea.Center = new Point(center.X + offset.X * cos - offset.Y * sin,
							center.Y + offset.X * sin + offset.Y * cos);
					}
					else if (!BaseMaterialColored.Clip(ref glyphArea, ref uv, clipArea))
					{
						continue;
					}
					glyphQuads.AddQuad(glyphArea, uv, rotation);
				}
			}

			if (glyphQuads.NumberOfQuads > 0)
			{
				MaterialManager.Instance.Add(glyphQuads);
			}
		}

		public override string ToString()
		{
			return "Font(" + Name + ")";
		}
	}
}
