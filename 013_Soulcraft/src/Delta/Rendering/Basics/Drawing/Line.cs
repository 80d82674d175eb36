using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Basics.Drawing
{
	/// <summary>
	/// Draws lines in the 3D world, mostly for debugging.
	/// </summary>
	public static class Line
	{
		/// <summary>
		/// Layer the world lines are drawn in.
		/// </summary>
		public const RenderLayer DrawLayer = RenderLayer.Front;

		/// <summary>
		/// Draws a line from start to end.
		/// </summary>
		public static void Draw(Vector start, Vector end, Color color)
		{
			var lines = new LinesDrawCall(DrawLayer, false);
			lines.AddLine(start, end, color);
			MaterialManager.Instance.Add(lines);
		}
	}
}
