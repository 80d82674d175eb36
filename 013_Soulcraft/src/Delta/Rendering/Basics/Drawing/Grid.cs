using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Basics.Drawing
{
	/// <summary>
	/// Draws a grid on the ground plane around the origin, to see where things stand.
	/// </summary>
	public static class Grid
	{
		/// <summary>
		/// Number of cells from the origin to each border.
		/// </summary>
		private const int HalfCellCount = 10;

		/// <summary>
		/// Size of one cell in world units.
		/// </summary>
		private const float CellSize = 1.0f;

		/// <summary>
		/// Draws the grid; the two axis lines through the origin are drawn brighter.
		/// </summary>
		public static void Draw()
		{
			var lines = new LinesDrawCall(Line.DrawLayer, false);
			float extent = HalfCellCount * CellSize;
			for (int line = -HalfCellCount; line <= HalfCellCount; line++)
			{
				float offset = line * CellSize;
				Color color = line == 0 ? Color.White : Color.Grey;
				lines.AddLine(new Vector(offset, -extent, 0), new Vector(offset, extent, 0), color);
				lines.AddLine(new Vector(-extent, offset, 0), new Vector(extent, offset, 0), color);
			}
			MaterialManager.Instance.Add(lines);
		}

		/// <summary>
		/// Draws the three axes from the origin, one cell long: X red, Y green, Z blue.
		/// </summary>
		public static void DrawCoordinateSystemGizmo()
		{
			var lines = new LinesDrawCall(Line.DrawLayer, false);
			lines.AddLine(Vector.Zero, Vector.UnitX * CellSize, Color.Red);
			lines.AddLine(Vector.Zero, Vector.UnitY * CellSize, Color.Green);
			lines.AddLine(Vector.Zero, Vector.UnitZ * CellSize, Color.Blue);
			MaterialManager.Instance.Add(lines);
		}
	}
}
