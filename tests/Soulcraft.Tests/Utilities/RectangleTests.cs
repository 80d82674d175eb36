/*
 * Checks Rectangle, given as left, top, width and height: its hit tests with and without an
 * offset, flipping, intersection, the comma string round trip and centring.
 */
using Delta.Utilities.Datatypes;
using Xunit;

namespace Soulcraft.Tests.Utilities
{
	public class RectangleTests
	{
		[Fact]
		public void PointsInsideOrWithinTheOffsetIntersect()
		{
			Rectangle rectangle = new Rectangle(0.2f, 0.2f, 0.4f, 0.2f);
			// The right and bottom edges count as inside: 0.2 + 0.4 = 0.6 and 0.2 + 0.2 = 0.4.
			Assert.True(rectangle.Intersects(new Point(0.6f, 0.4f)));
			Assert.False(rectangle.Intersects(new Point(0.65f, 0.3f)));
			// 0.65 lies 0.05 beyond the right edge, so an offset of 0.05 lets the point hit.
			Assert.True(rectangle.Intersects(new Point(0.65f, 0.3f), 0.05f));

			rectangle.XFlipped = true;
			// Once flipped, Left reads the former right edge 0.6, and points inside still hit.
			Assert.Equal(0.6f, rectangle.Left, 5);
			Assert.True(rectangle.Intersects(new Point(0.3f, 0.3f)));
		}

		[Fact]
		public void IntersectionIsTheSharedAreaOrZero()
		{
			Rectangle area;
			new Rectangle(0, 0, 1, 1).GetIntersection(new Rectangle(0.5f, 0.25f, 1, 0.5f), out area);
			Assert.Equal(new Rectangle(0.5f, 0.25f, 0.5f, 0.5f), area);
			new Rectangle(0, 0, 1, 1).GetIntersection(new Rectangle(2, 2, 1, 1), out area);
			// Disjoint rectangles give Rectangle.Zero.
			Assert.Equal(Rectangle.Zero, area);
		}

		[Fact]
		public void CommaStringRoundTripsAndCenterKeepsTheSize()
		{
			Rectangle rectangle = Rectangle.FromCenter(new Point(0.5f, 0.5f), new Size(0.2f, 0.1f));
			Assert.Equal(rectangle, Rectangle.FromCommaString(rectangle.ToCommaString()));
			rectangle.Center = Point.Zero;
			// Moving the centre keeps the size, so half of 0.2 by 0.1 puts the corner at -0.1,
			// -0.05.
			Assert.Equal(new Rectangle(-0.1f, -0.05f, 0.2f, 0.1f), rectangle);
		}
	}
}
