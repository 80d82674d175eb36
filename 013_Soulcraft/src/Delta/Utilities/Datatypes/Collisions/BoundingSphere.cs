using System;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes.Collisions
{
	public struct BoundingSphere : ISaveBinary, IEquatable<BoundingSphere>
	{
		public Vector Center;
		public float Radius;

		public BoundingSphere(Vector setCenter, float setRadius)
		{
			Center = setCenter;
			Radius = setRadius;
		}

		/// <summary>
		/// Creates a new instance of BoundingSphere where the Center of the sphere is the min and max's midpoint
		/// </summary>
		/// <param name="min">Min</param>
		/// <param name="max">Max</param>
		public static BoundingSphere CreateFromMinMax(Vector min, Vector max)
		{
			// Same construction as BoundingBox.ToBoundingSphere: the sphere passes through all
			// corners of the min/max box.
			Vector center = (max + min) * 0.5f;
			Vector halfExtents = (max - min) * 0.5f;
			float radius = halfExtents.Length;
			return new BoundingSphere(center, radius);
		}

		/// <summary>
		/// Returns a flag thats states if this bounding sphere coresponds to another
		/// </summary>
		/// <param name="other">Other bounding sphere</param>
		/// <returns>Whether they collide</returns>
		public bool Intersects(BoundingSphere other)
		{
			float distance = Vector.Distance(Center, other.Center);
			// Spheres that exactly touch count as intersecting.
			return distance - Radius - other.Radius <= 0;
		}

		/// <summary>
		/// Returns a flag thats states if this bounding sphere contains a point
		/// </summary>
		/// <param name="point">Point</param>
		/// <returns>Retruns if the bounding sphere would contain the point</returns>
		public bool Contains(Vector point)
		{
			float distance = Vector.Distance(Center, point);
			// Points exactly on the surface count as contained.
			return distance - Radius <= 0;
		}

		/// <summary>
		/// Saves the BoundingSphere
		/// </summary>
		/// <param name="writer">Output</param>
		public void Save(BinaryWriter writer)
		{
			// Layout is Center then a float Radius; Load reads in this same order.
			Center.Save(writer);
			writer.Write(Radius);
		}

		/// <summary>
		/// Loads the BoundingSphere
		/// </summary>
		/// <param name="reader">Input</param>
		public void Load(BinaryReader reader)
		{
			Center.Load(reader);
			Radius = reader.ReadSingle();
		}

		public bool Equals(BoundingSphere other)
		{
			return this.Center == other.Center && this.Radius == other.Radius;
		}

		public override bool Equals(object obj)
		{
			if (obj is BoundingSphere)
				return Equals((BoundingSphere)obj);

			return base.Equals(obj);
		}

		public static bool operator ==(BoundingSphere value1, BoundingSphere value2)
		{
			return (value1.Center == value2.Center &&
				value1.Radius == value2.Radius);
		}

		public static bool operator !=(BoundingSphere value1, BoundingSphere value2)
		{
			return (value1.Center != value2.Center ||
				value1.Radius != value2.Radius);
		}

		public override int GetHashCode()
		{
			return Center.GetHashCode() ^ Radius.GetHashCode();
		}
	}
}
