using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Basics.Drawing
{
	/// <summary>
	/// Draws rectangle outlines in screen space, mostly for debugging user interfaces.
	/// </summary>
	public static class Rect
	{
		/// <summary>
		/// Layer the outlines are drawn in, above the user interface.
		/// </summary>
		public const RenderLayer DrawLayer = RenderLayer.OverlayText;

		/// <summary>
		/// Draws the four edges of the rectangle.
		/// </summary>
		public static void DrawOutline(Rectangle rectangle, Color color)
		{
			DrawOutline(rectangle, color, 0.0f);
		}

		/// <summary>
		/// Draws the four edges of the rectangle turned by rotation degrees around its center.
		/// </summary>
		public static void DrawOutline(Rectangle rectangle, Color color, float rotation)
		{
			var corners = new[] { rectangle.TopLeft, rectangle.TopRight, rectangle.BottomRight, rectangle.BottomLeft };
			Point center = rectangle.Center;
			float sin = MathHelper.Sin(rotation);
			float cos = MathHelper.Cos(rotation);

			var lines = new LinesDrawCall(DrawLayer, true);
			for (int corner = 0; corner < 4; corner++)
			{
				lines.AddLine(Turn(corners[corner], center, sin, cos), Turn(corners[(corner + 1) % 4], center, sin, cos),
					color);
			}
			MaterialManager.Instance.Add(lines);
		}

		private static Vector Turn(Point point, Point center, float sin, float cos)
		{
			Point offset = point - center;
			return new Vector(center.X + offset.X * cos - offset.Y * sin, center.Y + offset.X * sin + offset.Y * cos, 0);
		}
	}
}
