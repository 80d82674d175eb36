using System.IO;
using Android.Runtime;
using Delta.Utilities.Xml.Wrapper;

namespace Delta.ContentSystem.Graphics
{
	/// <summary>
	/// Keyframes of a skinned mesh: FrameData[frame][bone] holds the pose of each bone in each
	/// frame.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class AnimationData
	{
		public AnimationBoneData[][] FrameData;

		/// <summary>
		/// Reads the number of frames and of bones, then the pose of every bone frame by frame.
		/// </summary>
		public AnimationData(BinaryReader reader)
		{
			FrameData = new AnimationBoneData[reader.ReadInt32()][];
			int numberOfBones = reader.ReadInt32();
			for (int frame = 0; frame < FrameData.Length; frame++)
			{
				FrameData[frame] = new AnimationBoneData[numberOfBones];
				for (int bone = 0; bone < numberOfBones; bone++)
					FrameData[frame][bone].Load(reader);
			}
		}
	}
}
