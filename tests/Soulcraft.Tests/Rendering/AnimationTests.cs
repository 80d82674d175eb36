using System.IO;
using System.Threading;
using BralaVan;
using BralaVan.Dynamic;
using Delta.Rendering.Models.Animations;
using Xunit;

namespace Soulcraft.Tests.Rendering
{
	[Collection("Engine")]
	public class AnimationTests
	{
		[Fact]
		public void TheIdleAnimationReachesTheLastStoredFrame()
		{
			Animation animation = FramesAtTheirNumber(4, 3);

			float furthest = FurthestXInASecond(animation);
			Assert.True(furthest > 2.5f, "furthest x " + furthest);
		}

		[Fact]
		public void ABlendSourceStaysWithinTheStoredFrames()
		{
			Animation animation = FramesAtTheirNumber(4, 1);
			// A walk over all frames blends out over ten seconds into one holding the last frame.
			animation.PlayAnimation(new AnimationData(0, 8, true, 10f) { Name = "Walk" });
			animation.BlendAnimation(new AnimationData(6, 8, true, 10f) { Name = "Hold" });

			float furthest = FurthestXInASecond(animation);
			Assert.True(furthest <= 3.001f, "furthest x " + furthest);
		}

		[Fact]
		public void AnAnimationWithoutKeyframesUpdatesToNoPose()
		{
			Assert.Null(FramesAtTheirNumber(0, 3).Update());
		}

		/// <summary>
		/// Updates the animation for about a second and gives the furthest x its first bone reached.
		/// </summary>
		private static float FurthestXInASecond(Animation animation)
		{
			Time time = Factory.Create<Time>();
			time.Run();
			float furthest = 0;
			for (int frame = 0; frame < 60; frame++)
			{
				Thread.Sleep(16);
				time.Run();
				animation.Update();
				furthest = System.Math.Max(furthest, animation.CurrentBoneData[0].Translation.X);
			}
			return furthest;
		}

		/// <summary>
		/// An animation of the given stored frames and bones; in frame f every bone stands at x = f.
		/// </summary>
		private static Animation FramesAtTheirNumber(int frames, int bones)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(frames);
			writer.Write(bones);
			for (int frame = 0; frame < frames; frame++)
			{
				for (int bone = 0; bone < bones; bone++)
				{
					writer.Write((float)frame); writer.Write(0f); writer.Write(0f);
					writer.Write(0f); writer.Write(0f); writer.Write(0f); writer.Write(1f);
					writer.Write(1f);
				}
			}
			stream.Position = 0;
			return new Animation(new Delta.ContentSystem.Graphics.AnimationData(new BinaryReader(stream)));
		}
	}
}
