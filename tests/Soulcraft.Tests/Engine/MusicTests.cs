using System.Threading;
using BralaVan;
using Delta.Multimedia;
using Delta.Multimedia.MonoDroid;
using Xunit;

namespace Soulcraft.Tests.Engine
{
	[Collection("Engine")]
	public class MusicTests
	{
		[Fact]
		public void MusicResumedAfterALongPauseGoesOnWhereItWasPaused()
		{
			var host = new HostSteps();
			host.CreateSurface(delegate { });
			HostSteps.WaitFor(() => Application.IsRunning);
			SecondLongMusic music = new SecondLongMusic();
			music.Play();
			music.Pause();
			Thread.Sleep(1500);
			music.Play();
			music.Update();
			host.Stop();
			Assert.Equal(MediaState.Playing, music.State);
		}

		/// <summary>
		/// One second of music that plays once.
		/// </summary>
		private class SecondLongMusic : MonoDroidMusic
		{
			public SecondLongMusic()
				: base("SecondLongMusic")
			{
				Looping = false;
			}

			public override bool IsDataLoaded { get { return true; } }

			public override float Length { get { return 1f; } }
		}
	}
}
