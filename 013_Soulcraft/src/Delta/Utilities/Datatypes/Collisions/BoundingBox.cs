using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes.Collisions
{
	/// <summary>
	/// Axis-aligned box; the tests below expect Min &lt;= Max on every axis.
	/// </summary>
	public struct BoundingBox : ISaveBinary, IEquatable<BoundingBox>
	{
		public Vector Min;
		public Vector Max;

		/// <summary>
		/// An empty list fails on the first index read; a single point gives a box widened by the
		/// margin on all three axes.
		/// </summary>
		public static BoundingBox Create(IList<Vector> setPositions)
		{
			// Initialize min and max.
			Vector min = setPositions[0];
			Vector max = setPositions[0];

			// Update min and max.
			for (int i = 1; i < setPositions.Count; i++) {
				Vector curPos = setPositions[i];

				if (curPos.X < min.X)
					min.X = curPos.X;
				if (curPos.Y < min.Y)
					min.Y = curPos.Y;
				if (curPos.Z < min.Z)
					min.Z = curPos.Z;

				if (curPos.X > max.X)
					max.X = curPos.X;
				if (curPos.Y > max.Y)
					max.Y = curPos.Y;
				if (curPos.Z > max.Z)
					max.Z = curPos.Z;
			}

			// Apply a margin that matches the BoundingSphere.CreateFromPoints
			// in XNA 3.1.
			const float margin = 0.0001f;
			// A flat axis is widened so the box keeps non-zero thickness. For example, if every X
			// is 5, the box runs from 4.9999 to 5.0001.
			if (min.X == max.X) {
				min.X -= margin;
				max.X += margin;
			}
			if (min.Y == max.Y) {
				min.Y -= margin;
				max.Y += margin;
			}
			if (min.Z == max.Z) {
				min.Z -= margin;
				max.Z += margin;
			}

			return new BoundingBox(min, max);
		}

		///<summary>
		/// Constructs an AABB from the given minimum and maximum points.
		///</summary>
		///<param name="setMin">Minimum point of the AABB.</param>
		///<param name="setMax">Maximum point of the AABB.</param>
		public BoundingBox(Vector setMin, Vector setMax)
		{
			Min = setMin;
			Max = setMax;
		}

		/// <summary>
		/// Determines whether a Bounding Box is equal to another Bounding Box
		/// </summary>
		/// <param name="other">Other Bounding Box</param>
		/// <returns>Whether they are equal</returns>
		public bool Equals(BoundingBox other)
		{
			return this.Min == other.Min &&
				this.Max == other.Max;
		}

		/// <summary>
		/// Returns whether a Bounding Box's object is the same to another Bounding Box's object
		/// </summary>
		/// <param name="obj">Other Bounding Box's object</param>
		/// <returns>Whether they are the same</returns>
		public override bool Equals(object obj)
		{
			if (obj is BoundingBox)
				return Equals((BoundingBox)obj);

			return base.Equals(obj);
		}

		/// <summary>
		/// Returns a HashCode from the Min and Max values of the Bounding Box
		/// </summary>
		/// <returns>HashCode</returns>
		public override int GetHashCode()
		{
			return Min.GetHashCode() ^
				Max.GetHashCode();
		}

		/// <summary>
		/// Is a Bounding Box equal to another Bounding Box
		/// </summary>
		/// <param name="value1">Bounding Box 1</param>
		/// <param name="value2">Bounding Box 2</param>
		/// <returns>Whether they are the same</returns>
		public static bool operator ==(BoundingBox value1, BoundingBox value2)
		{
			return (value1.Min == value2.Min &&
				value1.Max == value2.Max);
		}

		/// <summary>
		/// Is a Bounding Box not equal to another Bounding Box
		/// </summary>
		/// <param name="value1">Bounding Box 1</param>
		/// <param name="value2">Bounding Box 2</param>
		/// <returns>Whether there not the same</returns>
		public static bool operator !=(BoundingBox value1, BoundingBox value2)
		{
			return (value1.Min != value2.Min ||
				value1.Max != value2.Max);
		}

		/// <summary>
		/// Saves the Bounding Box
		/// </summary>
		/// <param name="writer">Output</param>
		public void Save(BinaryWriter writer)
		{
			Min.Save(writer);
			Max.Save(writer);
		}

		/// <summary>
		/// Loads the Bounding Box
		/// </summary>
		/// <param name="reader">Input</param>
		public void Load(BinaryReader reader)
		{
			Min.Load(reader);
			Max.Load(reader);
		}

		///<summary>
		/// Returns a value indicating whether a BoundingBox is contained within this BoundingBox.
		///</summary>
		///<param name="box">BoundingBox</param>
		///<returns>ContaintmentType</returns>
		public ContainmentType Contains(BoundingBox box)
		{
			// One separated axis is enough for Disjoint. The comparisons are strict, so boxes that
			// only touch faces count as overlapping.
			if (Max.X < box.Min.X || Min.X > box.Max.X)
				return ContainmentType.Disjoint;

			if (Max.Y < box.Min.Y || Min.Y > box.Max.Y)
				return ContainmentType.Disjoint;

			if (Max.Z < box.Min.Z || Min.Z > box.Max.Z)
				return ContainmentType.Disjoint;

			// Containment is inclusive, so a box contains an identical box.
			if (Min.X <= box.Min.X && box.Max.X <= Max.X &&
				Min.Y <= box.Min.Y && box.Max.Y <= Max.Y &&
				Min.Z <= box.Min.Z && box.Max.Z <= Max.Z)
				return ContainmentType.Contains;

			return ContainmentType.Intersects;
		}

		///<summary>
		/// Returns a value indicating whether a BoundingSphere is contained within this BoundingBox.
		///</summary>
		///<param name="sphere">BoundingSphere</param>
		///<returns>ContaintmentType</returns>
		public ContainmentType Contains(BoundingSphere sphere)
		{
			float distanceSquared = 0;
			Vector closestPoint = Vector.Zero;
			// Finds the closest point on the box to the sphere centre. Squared distances are
			// compared against radius squared, so no square root is needed.
			Vector.Clamp(ref sphere.Center, ref this.Min, ref this.Max, ref closestPoint);
			Vector.DistanceSquared(ref sphere.Center, ref closestPoint, ref distanceSquared);

			float radius = sphere.Radius;

			if (distanceSquared > radius * radius)
				return ContainmentType.Disjoint;

			if ((Min.X + radius <= sphere.Center.X && sphere.Center.X <= Max.X - radius &&
					Max.X - Min.X > radius) &&
				(Min.Y + radius <= sphere.Center.Y && sphere.Center.Y <= Max.Y - radius &&
					Max.Y - Min.Y > radius) &&
				(Min.Z + radius <= sphere.Center.Z && sphere.Center.Z <= Max.Z - radius &&
					Max.X - Min.X > radius))
				return ContainmentType.Contains;
			
			return ContainmentType.Intersects;
		}

		///<summary>
		/// Returns a value indicating whether a point is contained within this BoundingBox.
		///</summary>
		///<param name="point">Vector</param>
		///<returns>ContaintmentType</returns>
		public ContainmentType Contains(Vector point)
		{
			// A point is only ever reported as Contains or Disjoint, never Intersects. Boundary
			// points count as inside.
			if (Min.X <= point.X && point.X <= Max.X && Min.Y <= point.Y &&
				point.Y <= Max.Y && Min.Z <= point.Z && point.Z <= Max.Z)
				return ContainmentType.Contains;

			return ContainmentType.Disjoint;
		}

		///<summary>
		/// Merges the BoundingBox with the other BoundingBox.
		/// It changes the box's size if the other box is bigger.
		/// </summary>
		/// <param name="otherBox">BoundingBox to merge with this BoundingBox</param>
		public void Merge(BoundingBox otherBox)
		{
			// This mutates the struct in place, so calling it on a copy leaves the original
			// unchanged.
			if (otherBox.Min.X < Min.X)
				Min.X = otherBox.Min.X;
			if (otherBox.Min.Y < Min.Y)
				Min.Y = otherBox.Min.Y;
			if (otherBox.Min.Z < Min.Z)
				Min.Z = otherBox.Min.Z;

			if (otherBox.Max.X > Max.X)
				Max.X = otherBox.Max.X;
			if (otherBox.Max.Y > Max.Y)
				Max.Y = otherBox.Max.Y;
			if (otherBox.Max.Z > Max.Z)
				Max.Z = otherBox.Max.Z;
		}

		///<summary>
		/// Converts this BoundingBox to a BoundingSphere.
		/// Returns the sphere instance
		///</summary>
		///<returns>BoundingSphere</returns>
		public BoundingSphere ToBoundingSphere()
		{
			// The radius is half the box diagonal, so all corners lie on the sphere. For example,
			// a box from 0 to 2 on every axis gives centre (1,1,1) and radius sqrt(3), about
			// 1.732.
			Vector center = (Max + Min) * 0.5f;
			Vector halfExtents = (Max - Min) * 0.5f;
			float radius = halfExtents.Length;
			return new BoundingSphere(center, radius);
		}

		public override string ToString()
		{
			return this.GetType().Name + "(Min=" + Min.ToString() + ", Max=" + Max.ToString() + ")";
		}
	}
}
