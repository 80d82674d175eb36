using System.Collections.Generic;
using System.Globalization;
using Delta.ContentSystem.Xml;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Delta.Rendering.Basics.Fonts
{
	/// <summary>
	/// The glyphs of a font, loaded from the font's xml content:
	/// &lt;Font Size="32" LineHeight="38" Image="FontImage"&gt; with one
	/// &lt;Glyph Char="A" UV="0,0,0.04,0.07" Advance="21" /&gt; per character. Size, line height
	/// and advances are pixels at the font's own size; UV are texture coordinates in the image.
	/// </summary>
	internal class FontData
	{
		private const string SizeAttribute = "Size";
		private const string LineHeightAttribute = "LineHeight";
		private const string ImageAttribute = "Image";
		private const string GlyphNode = "Glyph";
		private const string CharAttribute = "Char";
		private const string UVAttribute = "UV";
		private const string AdvanceAttribute = "Advance";

		/// <summary>
		/// A character of the font: where it is in the image and how far it moves the pen.
		/// </summary>
		internal struct Glyph
		{
			public Rectangle UV;
			public float Advance;
		}

		private static readonly Dictionary<string, FontData> loadedFonts = new Dictionary<string, FontData>();

		private readonly Dictionary<char, Glyph> glyphs = new Dictionary<char, Glyph>();

		/// <summary>
		/// Pixel size the metrics are given for.
		/// </summary>
		public float Size { get; private set; }

		/// <summary>
		/// Distance between two lines in pixels at the font's own size.
		/// </summary>
		public float LineHeight { get; private set; }

		/// <summary>
		/// Name of the image that holds the glyphs; empty when the font has none.
		/// </summary>
		public string ImageName { get; private set; }

		/// <summary>
		/// False when the content had no font data; the font then has the placeholder metrics of
		/// a fixed-width font whose characters are half as wide as its size, and draws nothing.
		/// </summary>
		public bool HasGlyphs { get; private set; }

		/// <summary>
		/// Gets the font data of the given content name, loaded once.
		/// </summary>
		public static FontData Get(string fontName)
		{
			FontData data;
			if (!loadedFonts.TryGetValue(fontName, out data))
			{
				data = new FontData(new XmlContent(fontName).XmlData);
				if (!data.HasGlyphs)
				{
					Log.Warning("The font '" + fontName + "' has no glyph data, its text stays invisible.");
				}
				loadedFonts.Add(fontName, data);
			}
			return data;
		}

		/// <summary>
		/// Forgets the loaded fonts, so they are read again.
		/// </summary>
		public static void Clear()
		{
			loadedFonts.Clear();
		}

		internal FontData(XmlNode fontNode)
		{
			Size = 1.0f;
			LineHeight = 1.0f;
			ImageName = "";
			if (fontNode == null)
			{
				return;
			}

			Size = ParseFloat(fontNode.GetAttribute(SizeAttribute), 1.0f);
			LineHeight = ParseFloat(fontNode.GetAttribute(LineHeightAttribute), Size);
			ImageName = fontNode.GetAttribute(ImageAttribute) ?? "";
			foreach (XmlNode glyphNode in fontNode.GetAllChildren(GlyphNode))
			{
				string character = glyphNode.GetAttribute(CharAttribute);
				if (string.IsNullOrEmpty(character))
				{
					continue;
				}
				string uv = glyphNode.GetAttribute(UVAttribute);
				glyphs[character[0]] = new Glyph
				{
					UV = string.IsNullOrEmpty(uv) ? Rectangle.Zero : Rectangle.FromCommaString(uv),
					Advance = ParseFloat(glyphNode.GetAttribute(AdvanceAttribute), 0.0f)
				};
			}
			HasGlyphs = glyphs.Count > 0;
		}

		/// <summary>
		/// Gets the glyph of the character. Characters the font lacks take no room, except in a
		/// font without glyph data.
		/// </summary>
		public bool TryGetGlyph(char character, out Glyph glyph)
		{
			if (glyphs.TryGetValue(character, out glyph))
			{
				return true;
			}
			glyph = new Glyph { UV = Rectangle.Zero, Advance = HasGlyphs ? 0.0f : Size * 0.5f };
			return false;
		}

		private static float ParseFloat(string text, float defaultValue)
		{
			float value;
			if (!string.IsNullOrEmpty(text) &&
			    float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return defaultValue;
		}
	}
}
