using System.IO;
using Android.Runtime;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics
{
	/// <summary>
	/// Camera of a level: where it stands and where it looks at.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class CameraData : ISaveBinary
	{
		public Vector Position;
		public Vector Target;

		public CameraData(BinaryReader reader)
		{
			Load(reader);
		}

		public void Save(BinaryWriter writer)
		{
			Position.Save(writer);
			Target.Save(writer);
		}

		public void Load(BinaryReader reader)
		{
			Position.Load(reader);
			Target.Load(reader);
		}
	}
}
