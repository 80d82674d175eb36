using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Basics.Drawing
{
	/// <summary>
	/// Draws the edges of axis aligned boxes in the 3D world.
	/// </summary>
	public static class Box
	{
		/// <summary>
		/// Draws the twelve edges of the box between the min and max corner.
		/// </summary>
		public static void DrawOutline(Vector min, Vector max, Color color)
		{
			var corners = new Vector[8];
			for (int corner = 0; corner < 8; corner++)
			{
				corners[corner] = new Vector(
					(corner & 1) == 0 ? min.X : max.X,
					(corner & 2) == 0 ? min.Y : max.Y,
					(corner & 4) == 0 ? min.Z : max.Z);
			}

			var lines = new LinesDrawCall(Line.DrawLayer, false);
			for (int corner = 0; corner < 8; corner++)
			{
				// Each edge joins two corners that differ in exactly one axis bit.
				for (int axisBit = 1; axisBit < 8; axisBit <<= 1)
				{
					if ((corner & axisBit) == 0)
					{
						lines.AddLine(corners[corner], corners[corner | axisBit], color);
					}
				}
			}
			MaterialManager.Instance.Add(lines);
		}
	}
}
