/*
 * Checks that the frame delegate runs only between surface creation and Stop, and that screen and
 * time values are set while it runs.
 */
using BralaVan;
using Delta.Platforms.MonoDroid;
using Xunit;

namespace Soulcraft.Tests.Engine
{
	[Collection("Engine")]
	public class StartTests
	{
		[Fact]
		public void FramesRunTheStartDelegateFromSurfaceCreatedUntilTheActivityStops()
		{
			var host = new HostSteps();
			Assert.Same(host.Activity, MonoDroidActivity.Current);
			int frames = 0;
			host.CreateSurface(() => frames++);
			HostSteps.WaitFor(() => frames >= 3);
			Assert.True(Application.IsRunning);
			// The cast to float keeps the width to height ratio from being an integer division.
			Assert.Equal(HostSteps.Width / (float)HostSteps.Height, Screen.AspectRatio);
			Assert.True(Time.Milliseconds > 0);

			host.Stop();
			int framesAfterStop = frames;
			// The pause gives a loop that was still running time to add frames, so an unchanged
			// count shows that it ended.
			System.Threading.Thread.Sleep(50);
			Assert.False(Application.IsRunning);
			Assert.Equal(framesAfterStop, frames);
		}
	}
}
