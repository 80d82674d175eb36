using System;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes.Collisions
{
	[System.Diagnostics.DebuggerDisplay("Ray(RayStart={RayStart.X}, {RayStart.Y}, {RayStart.Z}, Direction=({Direction.X}, {Direction.Y}, {Direction.Z})")]
	public struct Ray : ISaveBinary, IEquatable<Ray>
	{
		public Vector Position;
		public Vector Direction;

		public Ray(Vector rayStart, Vector direction)
		{
			Position = rayStart;
			Direction = direction;
		}

		public static bool operator ==(Ray value1, Ray value2)
		{
			return (value1.Position == value2.Position && value1.Direction == value2.Direction);
		}

		public static bool operator !=(Ray value1, Ray value2)
		{
			return !(value1 == value2);
		}

		public bool Equals(Ray other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			bool result = false;
			if (obj is Ray)
				result = Equals((Ray)obj);
			return result;
		}

		public override int GetHashCode()
		{
			return Position.GetHashCode() ^ Direction.GetHashCode();
		}

		public override string ToString()
		{
			return "(" + "Position:" + Position + " " +
				 "Direction:" + Direction + ")";
		}

		/// <summary>
		/// Saves the Ray
		/// </summary>
		/// <param name="writer">Output</param>
		public void Save(BinaryWriter writer)
		{
			Position.Save(writer);
			Direction.Save(writer);
		}

		/// <summary>
		/// Loads the Ray
		/// </summary>
		/// <param name="reader">Input</param>
		public void Load(BinaryReader reader)
		{
			Position.Load(reader);
			Direction.Load(reader);
		}

		public float? Intersects(Plane plane)
		{
			// A direction nearly perpendicular to the normal means the ray is parallel to the
			// plane, so there is no hit.
			float denominator = Vector.Dot(plane.Normal, this.Direction);
			if (MathHelper.Abs(denominator) < 0.00001f)
				return null;

			float numerator = Vector.Dot(plane.Normal, this.Position);
			// Solves Dot(N, P + tD) + Distance = 0 for t. t is measured in multiples of
			// Direction's length.
			float pointAlongRay = (-plane.Distance - numerator) / denominator;

			// Small negative values within tolerance are clamped to 0, so a ray starting on the
			// plane still hits it at its origin.
			if (pointAlongRay < 0)
			{
				if (pointAlongRay < -0.00001f)
					return null;

				pointAlongRay = 0;
			}

			return pointAlongRay;
		}

		public float? Intersects(Vector P0, Vector P1, Vector P2)
		{
			// compute distance to that plane
			var RayToPlane = this.Intersects(new Plane(P0, P1, P2));

			// no intersection
			if (!RayToPlane.HasValue)
				return null;

			// the line hit the plan, 
			// determine whether the point where the 
			// intersection is took place inside the triangle or not
			var IntersectionPoint = this.Position + (this.Direction * RayToPlane.Value);

			// edges
			Vector edge0 = P1 - P0;
			Vector edge1 = P2 - P0;

			// point representing the intersection with the plane 
			Vector point = IntersectionPoint - P0;

			float d00 = Vector.Dot(edge0, edge0);
			float d01 = Vector.Dot(edge0, edge1);
			float d11 = Vector.Dot(edge1, edge1);
			float d20 = Vector.Dot(point, edge0);
			float d21 = Vector.Dot(point, edge1);

			float invDenom = d00 * d11 - d01 * d01;
			float v = (d11 * d20 - d01 * d21) / invDenom;
			float w = (d00 * d21 - d01 * d20) / invDenom;

			// barycentric test: the point is inside when both weights
			// are positive and their sum stays below one

			if (v > 0 && w > 0 && (v + w) < 1) // We're touching the triangle
				return RayToPlane;
			return null; // No collision
		}
	};
}
