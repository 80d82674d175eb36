using System.IO;
using Delta.Utilities.Datatypes;

namespace Delta.ContentSystem.Graphics
{
	/// <summary>
	/// Pose of one bone in one keyframe: translation, rotation and uniform scale.
	/// </summary>
	[Android.Runtime.Preserve(AllMembers = true)]
	public struct AnimationBoneData
	{
		public Vector Translation;
		public Quaternion Rotation;
		public float Scale;

		public AnimationBoneData(BinaryReader reader)
		{
			Translation = new Vector();
			Translation.Load(reader);
			Rotation = new Quaternion();
			Rotation.Load(reader);
			Scale = reader.ReadSingle();
		}

		/// <summary>
		/// Blends from one pose to another, amount 0 gives the first and 1 the second. The rotation
		/// is interpolated along the shorter way and normalized again.
		/// </summary>
		public static void Lerp(ref AnimationBoneData from, ref AnimationBoneData to, float amount, ref AnimationBoneData result)
		{
			float sign = from.Rotation.X * to.Rotation.X + from.Rotation.Y * to.Rotation.Y +
				from.Rotation.Z * to.Rotation.Z + from.Rotation.W * to.Rotation.W < 0 ? -1 : 1;
			var rotation = new Quaternion(
				from.Rotation.X + (sign * to.Rotation.X - from.Rotation.X) * amount,
				from.Rotation.Y + (sign * to.Rotation.Y - from.Rotation.Y) * amount,
				from.Rotation.Z + (sign * to.Rotation.Z - from.Rotation.Z) * amount,
				from.Rotation.W + (sign * to.Rotation.W - from.Rotation.W) * amount);
			float length = (float)System.Math.Sqrt(rotation.X * rotation.X + rotation.Y * rotation.Y +
				rotation.Z * rotation.Z + rotation.W * rotation.W);
			result.Rotation = length > 0
				? new Quaternion(rotation.X / length, rotation.Y / length, rotation.Z / length, rotation.W / length)
				: Quaternion.Identity;
			result.Translation = Vector.Lerp(from.Translation, to.Translation, amount);
			result.Scale = from.Scale + (to.Scale - from.Scale) * amount;
		}

		/// <summary>
		/// The pose as a matrix: scale, then rotation, then translation.
		/// </summary>
		public void AsMatrix(ref Matrix matrix)
		{
			float x = Rotation.X, y = Rotation.Y, z = Rotation.Z, w = Rotation.W;
			matrix = new Matrix(
				Scale * (1 - 2 * (y * y + z * z)), Scale * 2 * (x * y + z * w), Scale * 2 * (x * z - y * w), 0,
				Scale * 2 * (x * y - z * w), Scale * (1 - 2 * (x * x + z * z)), Scale * 2 * (y * z + x * w), 0,
				Scale * 2 * (x * z + y * w), Scale * 2 * (y * z - x * w), Scale * (1 - 2 * (x * x + y * y)), 0,
				Translation.X, Translation.Y, Translation.Z, 1);
		}
	}
}
