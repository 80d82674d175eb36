using System.IO;
using Android.Runtime;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics
{
	/// <summary>
	/// One bone of a skinned geometry: its name, the index of its parent bone (-1 for the root)
	/// and the inverse of its bind pose.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class BoneData : ISaveBinary
	{
		public string Name;
		public int ParentIndex;
		public Matrix InverseBindPose;

		public BoneData(BinaryReader reader)
		{
			Load(reader);
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(Name);
			writer.Write(ParentIndex);
			InverseBindPose.Save(writer);
		}

		public void Load(BinaryReader reader)
		{
			Name = reader.ReadString();
			ParentIndex = reader.ReadInt32();
			InverseBindPose.Load(reader);
		}
	}
}
