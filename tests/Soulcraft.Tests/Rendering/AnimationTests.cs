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
			// Four stored frames of three bones; in frame f every bone stands at x = f.
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(4);
			writer.Write(3);
			for (int frame = 0; frame < 4; frame++)
			{
				for (int bone = 0; bone < 3; bone++)
				{
					writer.Write((float)frame); writer.Write(0f); writer.Write(0f);
					writer.Write(0f); writer.Write(0f); writer.Write(0f); writer.Write(1f);
					writer.Write(1f);
				}
			}
			stream.Position = 0;
			Animation animation = new Animation(
				new Delta.ContentSystem.Graphics.AnimationData(new BinaryReader(stream)));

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
			Assert.True(furthest > 2.5f, "furthest x " + furthest);
		}

		[Fact]
		public void ABlendSourceStaysWithinTheStoredFrames()
		{
			// Four stored frames of one bone; in frame f the bone stands at x = f.
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(4);
			writer.Write(1);
			for (int frame = 0; frame < 4; frame++)
			{
				writer.Write((float)frame); writer.Write(0f); writer.Write(0f);
				writer.Write(0f); writer.Write(0f); writer.Write(0f); writer.Write(1f);
				writer.Write(1f);
			}
			stream.Position = 0;
			Animation animation = new Animation(
				new Delta.ContentSystem.Graphics.AnimationData(new BinaryReader(stream)));
			// A walk over all frames blends out over ten seconds into one holding the last frame.
			animation.PlayAnimation(new AnimationData(0, 8, true, 10f) { Name = "Walk" });
			animation.BlendAnimation(new AnimationData(6, 8, true, 10f) { Name = "Hold" });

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
			Assert.True(furthest <= 3.001f, "furthest x " + furthest);
		}

		[Fact]
		public void AnAnimationWithoutKeyframesUpdatesToNoPose()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(0);
			writer.Write(3);
			stream.Position = 0;
			Animation animation = new Animation(
				new Delta.ContentSystem.Graphics.AnimationData(new BinaryReader(stream)));

			Assert.Null(animation.Update());
		}
	}
}
