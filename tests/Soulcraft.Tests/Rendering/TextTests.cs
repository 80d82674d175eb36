using System.Collections.Generic;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Enums;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.Rendering
{
	[Collection("Engine")]
	public class TextTests
	{
		/// <summary>
		/// A label that shows the lines it broke its text into.
		/// </summary>
		private class LinesLabel : Label
		{
			public List<KeyValuePair<string, Rectangle>> Lines
			{
				get { return textAreas; }
			}
		}

		/// <summary>
		/// The game font has no glyph data in the content yet, so it has the metrics of a fixed
		/// width font: each character is half as wide as the font size, a line as high as it.
		/// On the 1280 pixel wide screen a 20 pixel design font is 25 pixels high and one screen
		/// unit is 1280 pixels.
		/// </summary>
		[Fact]
		public void TextWidthAndWrappingFollowTheFontMetrics()
		{
			const float Character = 12.5f / 1280;
			var host = new HostSteps();
			Font font = null;
			LinesLabel label = null;
			host.CreateSurface(delegate
			{
				if (label != null)
				{
					return;
				}
				font = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(20), RenderLayer.Dynamic);
				label = new LinesLabel
				{
					HorizontalAlignment = HorizontalAlignmentType.Left,
					VerticalAlignment = VerticalAlignmentType.Top,
					TextHorizontalAlignment = HorizontalAlignmentType.Left,
					TextVerticalAlignment = VerticalAlignmentType.Top,
					Size = new Size(120 / 1280.0f, 0.1f),
					Text = "one two three"
				};
				label.Update();
			});
			HostSteps.WaitFor(() => label != null);
			host.Stop();

			Assert.Equal(25, font.FontSize);
			Assert.Equal(10 * Character, font.TextWidth("Soul craft"), 5);
			// Of several lines the widest counts.
			Assert.Equal(4 * Character, font.TextWidth("ab\nabcd"), 5);
			Assert.Equal(2 * font.LineHeight, font.TextSize("ab\nabcd").Height, 5);

			// "one two" is 7 characters wide and fits into the 9.6 characters of the label,
			// "three" goes into the next line.
			Assert.Equal(2, label.Lines.Count);
			Assert.Equal("one two", label.Lines[0].Key);
			Assert.Equal(7 * Character, label.Lines[0].Value.Width, 5);
			Assert.Equal("three", label.Lines[1].Key);
			Assert.Equal(label.DrawArea.Left, label.Lines[1].Value.Left, 5);
			Assert.Equal(label.Lines[0].Value.Bottom, label.Lines[1].Value.Top, 5);
		}
	}
}
