using System.IO;
using Android.Runtime;

namespace Delta.ContentSystem.Graphics.Animation
{
	/// <summary>
	/// Animation of a skinned mesh kept in a content file of its own: the version, then a flag and
	/// the keyframes as in mesh files.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class MeshAnimationData : BinaryContent
	{
		private const int VersionNumber = 1;

		public AnimationData Animation { get; private set; }

		public MeshAnimationData(string contentName)
			: base(contentName, ContentType.Mesh, false)
		{
			Load();
		}

		public override void Load(Stream stream)
		{
			var reader = new BinaryReader(stream);
			int version = reader.ReadInt32();
			if (version != VersionNumber)
			{
				Content.WarnInvalidVersion(GetType().Name + ": " + Name, VersionNumber, version);
				return;
			}
			Animation = reader.ReadBoolean() ? new AnimationData(reader) : null;
		}
	}
}
