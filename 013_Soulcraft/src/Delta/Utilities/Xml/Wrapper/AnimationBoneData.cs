using System.IO;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Xml.Wrapper
{
	/// <summary>
	/// The pose of one bone in one animation frame: translation, rotation (a unit quaternion)
	/// and a uniform scale. Frames are blended with Lerp and turned into the bone matrix with
	/// AsMatrix.
	/// </summary>
	public struct AnimationBoneData : ISaveBinary
	{
		#region Public
		public Vector Translation;
		public Quaternion Rotation;
		public float Scale;
		#endregion

		#region Methods
		/// <summary>
		/// Blends two poses: amount 0 gives data1, 1 gives data2. The rotation takes the shorter
		/// way and is normalized again.
		/// </summary>
		public static void Lerp(ref AnimationBoneData data1, ref AnimationBoneData data2, float amount,
			ref AnimationBoneData result)
		{
			Quaternion rotation1 = data1.Rotation;
			Quaternion rotation2 = data2.Rotation;
			float dot = rotation1.X * rotation2.X + rotation1.Y * rotation2.Y +
				rotation1.Z * rotation2.Z + rotation1.W * rotation2.W;
			float amount2 = dot < 0 ? -amount : amount;
			float amount1 = 1 - amount;
			Quaternion rotation = new Quaternion(
				rotation1.X * amount1 + rotation2.X * amount2,
				rotation1.Y * amount1 + rotation2.Y * amount2,
				rotation1.Z * amount1 + rotation2.Z * amount2,
				rotation1.W * amount1 + rotation2.W * amount2);
			float length = MathHelper.Sqrt(rotation.X * rotation.X + rotation.Y * rotation.Y +
				rotation.Z * rotation.Z + rotation.W * rotation.W);
			if (length > 0)
			{
				rotation = new Quaternion(rotation.X / length, rotation.Y / length,
					rotation.Z / length, rotation.W / length);
			}
			result.Translation = Vector.Lerp(data1.Translation, data2.Translation, amount);
			result.Scale = MathHelper.Lerp(data1.Scale, data2.Scale, amount);
			result.Rotation = rotation;
		}

		/// <summary>
		/// The bone matrix: scale, then rotation, then translation.
		/// </summary>
		public void AsMatrix(ref Matrix result)
		{
			float xx = Rotation.X * Rotation.X;
			float yy = Rotation.Y * Rotation.Y;
			float zz = Rotation.Z * Rotation.Z;
			float xy = Rotation.X * Rotation.Y;
			float xz = Rotation.X * Rotation.Z;
			float yz = Rotation.Y * Rotation.Z;
			float xw = Rotation.X * Rotation.W;
			float yw = Rotation.Y * Rotation.W;
			float zw = Rotation.Z * Rotation.W;
			result = new Matrix(
				Scale * (1 - 2 * (yy + zz)), Scale * 2 * (xy + zw), Scale * 2 * (xz - yw), 0,
				Scale * 2 * (xy - zw), Scale * (1 - 2 * (xx + zz)), Scale * 2 * (yz + xw), 0,
				Scale * 2 * (xz + yw), Scale * 2 * (yz - xw), Scale * (1 - 2 * (xx + yy)), 0,
				Translation.X, Translation.Y, Translation.Z, 1);
		}

		public void Save(BinaryWriter writer)
		{
			Translation.Save(writer);
			Rotation.Save(writer);
			writer.Write(Scale);
		}

		public void Load(BinaryReader reader)
		{
			Translation.Load(reader);
			Rotation.Load(reader);
			Scale = reader.ReadSingle();
		}
		#endregion
	}
}
