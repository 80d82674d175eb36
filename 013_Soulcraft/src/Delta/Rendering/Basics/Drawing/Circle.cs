using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Basics.Drawing
{
	/// <summary>
	/// Draws circle outlines in screen space, mostly for debugging.
	/// </summary>
	public static class Circle
	{
		/// <summary>
		/// Number of straight edges an outline is made of.
		/// </summary>
		private const int Edges = 32;

		/// <summary>
		/// Draws the outline around center, in the same layer as Rect.
		/// </summary>
		public static void DrawOutline(Point center, float radius, Color color)
		{
			var lines = new LinesDrawCall(Rect.DrawLayer, true);
			Vector start = new Vector(center.X + radius, center.Y, 0);
			for (int edge = 1; edge <= Edges; edge++)
			{
				float degrees = edge * 360.0f / Edges;
				Vector end = new Vector(center.X + radius * MathHelper.Cos(degrees), center.Y + radius * MathHelper.Sin(degrees), 0);
				lines.AddLine(start, end, color);
				start = end;
			}
			MaterialManager.Instance.Add(lines);
		}
	}
}
