using System;

namespace Delta.Rendering.Basics.Fonts
{
	/// <summary>
	/// Style of a font; the flags combine, e.g. Bold | Italic.
	/// </summary>
	[Flags]
	public enum FontStyle
	{
		Bold = 1,
		Italic = 2,
	}
}
