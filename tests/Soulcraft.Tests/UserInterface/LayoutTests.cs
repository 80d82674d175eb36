using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Xunit;

namespace Soulcraft.Tests.UserInterface
{
	[Collection("Engine")]
	public class LayoutTests
	{
		private const string Layout =
			@"<RootElement Version=""7"" LoadSaveMode=""InstanceMode"">
  <Element Type=""Delta.UserInterface.Controls.Panel"" Identifier=""Menu"" Layer=""0"" Enable=""True"" Visible=""True""
      Margin=""0, 0, 0, 0"" Size=""0.5, 0.4"" HorizontalAlignment=""2"" VerticalAlignment=""2"" HandleInput=""True""
      Dynamic=""False"" ScaleOrientation=""0"">
    <Children>
      <Element Type=""Delta.UserInterface.Controls.Panel"" Identifier=""Corner"" Layer=""0"" Enable=""True""
          Visible=""True"" Margin=""0, 0.02, 0.03, 0"" Size=""0.1, 0.1"" HorizontalAlignment=""1""
          VerticalAlignment=""0"" HandleInput=""False"" Dynamic=""False"" ScaleOrientation=""0"" />
      <Element Type=""Delta.UserInterface.Controls.Panel"" Identifier=""Bar"" Layer=""1"" Enable=""True""
          Visible=""True"" Margin=""0, 0, 0, 0.03"" Size=""0.2, 0.05"" HorizontalAlignment=""2""
          VerticalAlignment=""1"" HandleInput=""False"" Dynamic=""False"" ScaleOrientation=""0"">
        <Children>
          <Element Type=""Delta.UserInterface.Controls.Panel"" Identifier=""Fill"" Layer=""0"" Enable=""True""
              Visible=""True"" Margin=""0, 0, 0, 0"" Size=""0, 0"" HorizontalAlignment=""3"" VerticalAlignment=""3""
              HandleInput=""False"" Dynamic=""False"" ScaleOrientation=""0"" />
        </Children>
      </Element>
    </Children>
  </Element>
</RootElement>";

		[Fact]
		public void LayoutLoadsTheElementTreeAndLaysItOut()
		{
			Screen.CalculateAspectRatio(1024, 768);
			var menu = new Panel();
			Assert.True(menu.LoadFromMemory(XmlNode.LoadSnippet(Layout)));
			menu.Update();

			// Centered in the screen area (0, 0.125, 1, 0.75).
			Assert.Equal("Menu", menu.Identifier);
			AssertArea(new Rectangle(0.25f, 0.3f, 0.5f, 0.4f), menu.DrawArea);

			// Right aligned, moved left by the right margin and down by the top margin.
			BaseElement corner = menu.GetChild("Corner");
			AssertArea(new Rectangle(0.62f, 0.32f, 0.1f, 0.1f), corner.DrawArea);

			// Centered at the bottom, moved up by the bottom margin; its child stretches over it.
			var bar = menu.GetChild<Panel>("Bar");
			AssertArea(new Rectangle(0.4f, 0.62f, 0.2f, 0.05f), bar.DrawArea);
			Assert.Null(menu.GetChild("Fill"));
			AssertArea(bar.DrawArea, menu.GetChild("Fill", true).DrawArea);
		}

		[Fact]
		public void ScrollingAPanelMovesItsContentToTheNewOffset()
		{
			var cards = new ScrollablePanel();
			var card = new Panel();
			cards.AddContent(card);
			cards.ScrollPosition = 0.25f;
			Assert.Equal(0.25f, card.Margin.Right);
		}

		private static void AssertArea(Rectangle expected, Rectangle actual)
		{
			Assert.Equal(expected.Left, actual.Left, 4);
			Assert.Equal(expected.Top, actual.Top, 4);
			Assert.Equal(expected.Width, actual.Width, 4);
			Assert.Equal(expected.Height, actual.Height, 4);
		}
	}
}
