using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Basics.Drawing
{
	/// <summary>
	/// Draws sphere outlines in the 3D world.
	/// </summary>
	public static class Sphere
	{
		/// <summary>
		/// Number of line segments of each circle.
		/// </summary>
		private const int Segments = 24;

		/// <summary>
		/// Draws the three circles of the sphere around the X, Y and Z axis.
		/// </summary>
		public static void DrawOutline(Vector center, float radius, Color color)
		{
			var lines = new LinesDrawCall(Line.DrawLayer, false);
			Vector lastXY = Vector.Zero, lastXZ = Vector.Zero, lastYZ = Vector.Zero;
			for (int segment = 0; segment <= Segments; segment++)
			{
				float angle = segment * 360.0f / Segments;
				float sin = MathHelper.Sin(angle) * radius;
				float cos = MathHelper.Cos(angle) * radius;
				var xy = center + new Vector(cos, sin, 0);
				var xz = center + new Vector(cos, 0, sin);
				var yz = center + new Vector(0, cos, sin);
				if (segment > 0)
				{
					lines.AddLine(lastXY, xy, color);
					lines.AddLine(lastXZ, xz, color);
					lines.AddLine(lastYZ, yz, color);
				}
				lastXY = xy;
				lastXZ = xz;
				lastYZ = yz;
			}
			MaterialManager.Instance.Add(lines);
		}
	}
}
