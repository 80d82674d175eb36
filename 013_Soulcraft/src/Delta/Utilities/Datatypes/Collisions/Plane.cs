using System;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes.Collisions
{
	[System.Diagnostics.DebuggerDisplay("Plane(Normal={Normal.X}, {Normal.Y}, {Normal.Z}, D={D})")]
	public struct Plane : ISaveBinary, IEquatable<Plane>
	{
		/// <summary>
		/// The plane holds the points p with Dot(Normal, p) + Distance = 0.
		/// </summary>
		public Vector Normal;
		public float Distance;

		public Plane(Vector setNormal, float setDistance)
		{
			Normal = setNormal;
			Distance = setDistance;
		}

		/// <summary>
		/// Constructor creates a new instance of Plane
		/// </summary>
		/// <param name="x">x</param>
		/// <param name="y">y</param>
		/// <param name="z">z</param>
		/// <param name="d">distance</param>
		public Plane(float x, float y, float z, float d)
		{
			Normal = new Vector(x, y, z);
			Distance = d;
		}

		/// <summary>
		/// Constructor creates a new instance of Plane
		/// </summary>
		/// <param name="point1">point1</param>
		/// <param name="point2">point2</param>
		/// <param name="point3">point3</param>
		public Plane(Vector point1, Vector point2, Vector point3)
		{
			Vector edge1 = point2 - point1;
			Vector edge2 = point3 - point1;
			// Cross product of the two edges; swapping the point order flips the normal.
			Normal = new Vector((edge1.Y * edge2.Z) - (edge1.Z * edge2.Y), (edge1.Z * edge2.X) - (edge1.X * edge2.Z), (edge1.X * edge2.Y) - (edge1.Y * edge2.X));

			// Collinear or repeated points give a zero-length cross product, and the division then
			// yields non-finite components.
			Normal *= 1f / Normal.Length;
			// Distance is chosen so that point1 satisfies the plane equation.
			Distance = -Vector.Dot(Normal, point1);
		}

		/// <summary>
		/// Returns the dot product of a specified Plane and Vector value
		/// </summary>
		/// <param name="value">Special Vector value</param>
		/// <returns>Plane's dot product of a specified value</returns>
		public float DotCoordinate(Vector value)
		{
			// Signed distance from the plane when Normal has unit length; positive on the side the
			// normal points to.
			return ((Normal * value) + Distance);
		}

		/// <summary>
		/// Returns the dot product of a specified Plane and Vector value
		/// </summary>
		/// <param name="value">Special Vector value</param>
		/// <param name="result">Float value</param>
		public void DotCoordinate(ref Vector value, ref float result)
		{
			result = ((Normal * value) + Distance);
		}

		/// <summary>
		/// Changes the coefficients of the Normal to make it of unit length.
		/// Only call if Plane was not built using Plane(vector3, vector3, vector3)
		/// This doesn't do any checks to verify result is within float bounds (same as XNA)
		/// </summary>
		public void Normalize()
		{
			float lengthSquared = Normal.LengthSquared;
			// A zero normal is left untouched to avoid dividing by zero.
			if (lengthSquared != 0)
			{
				float inverseLength = 1f / MathHelper.Sqrt(lengthSquared);
				Normal.X *= inverseLength;
				Normal.Y *= inverseLength;
				Normal.Z *= inverseLength;
				// Distance is scaled by the same factor so the plane itself does not move.
				Distance *= inverseLength;
			}
		}

		/// <summary>
		/// Saves the Plane
		/// </summary>
		/// <param name="writer">Output</param>
		public void Save(BinaryWriter writer)
		{
			Normal.Save(writer);
			writer.Write(Distance);
		}

		/// <summary>
		/// Loads the Plane
		/// </summary>
		/// <param name="reader">Input</param>
		public void Load(BinaryReader reader)
		{
			Normal.Load(reader);
			Distance = reader.ReadSingle();
		}

		public static bool operator ==(Plane value1, Plane value2)
		{
			return (value1.Normal == value2.Normal && value1.Distance == value2.Distance);
		}

		public static bool operator !=(Plane value1, Plane value2)
		{
			return (value1.Normal != value2.Normal || value1.Distance != value2.Distance);
		}

		public override int GetHashCode()
		{
			return (Normal.GetHashCode() ^ Distance.GetHashCode());
		}

		public bool Equals(Plane other)
		{
			return (this.Normal == other.Normal && this.Distance == other.Distance);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Plane))
				return base.Equals(obj);

			return Equals((Plane)obj);
		}
	};
}
