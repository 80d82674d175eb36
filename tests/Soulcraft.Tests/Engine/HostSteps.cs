using System;
using System.IO;
using System.Threading;
using Android.Graphics;
using Android.Views;
using BralaVan.Dynamic;
using Delta.Platforms.MonoDroid;
using Xunit;

namespace Soulcraft.Tests.Engine
{
	/// <summary>
	/// The engine tests share the engine's static state, so they run one after another, with the
	/// base directory of this machine in a folder of their own.
	/// </summary>
	[CollectionDefinition("Engine")]
	public class EngineCollection : ICollectionFixture<EngineFolder>
	{
	}

	public class EngineFolder
	{
		public EngineFolder()
		{
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "EngineTests" + Guid.NewGuid());
			Directory.CreateDirectory(System.IO.Path.Combine(folder, "Documents"));
			System.Environment.SetEnvironmentVariable("HOME", folder);
			// Made before any game loop runs: a module is run as soon as its base constructor
			// registers it, so one made beside a running loop could be run half built.
			GC.KeepAlive(Delta.PhysicsEngine.Physics.Instance);
		}
	}

	/// <summary>
	/// Plays the game's part in the start: Program.Main hands the frame delegate to the engine.
	/// </summary>
	public class TestMainStarter : MonoDroidMainStarter
	{
		public static RunDelegate Frame;

		public override void StartMainMethod()
		{
			BralaVan.Application.Start(Frame);
		}
	}

	/// <summary>
	/// The steps the host program takes for Android: the activity is created, started and
	/// resumed, its game view gets a surface, and in the end all of it goes away again.
	/// </summary>
	public class HostSteps
	{
		public const int Width = 1280;
		public const int Height = 720;

		/// <summary>
		/// The host whose frames run. A test that failed before it stopped its host leaves them
		/// running, and they would go on beside the next host's: the next host stops it first.
		/// </summary>
		private static HostSteps running;

		public readonly MonoDroidActivity Activity = new MonoDroidActivity();
		private SurfaceHolder holder;

		public HostSteps()
		{
			running?.Stop();
			Activity.PerformCreate(null);
			Activity.PerformStart();
			Activity.PerformResume();
		}

		public void CreateSurface(RunDelegate frame)
		{
			TestMainStarter.Frame = frame;
			holder = (SurfaceHolder)MonoDroidActivity.OurGameView.Holder;
			running = this;
			holder.Create(Width, Height);
			holder.Change(Format.Rgba8888, Width, Height);
		}

		public void Stop()
		{
			running = null;
			Activity.PerformPause();
			holder.Destroy();
			Activity.PerformStop();
			Activity.PerformDestroy();
		}

		/// <summary>
		/// Stops the host but keeps its activity the current one, as on a device, where the app is
		/// still there while a test drives the menu's ticks itself: once the game has run 90
		/// seconds, a page change hides the ad on it.
		/// </summary>
		public void StopAndKeepActivity()
		{
			Stop();
			typeof(MonoDroidActivity).GetProperty(nameof(MonoDroidActivity.Current)).SetValue(null, Activity);
		}

		public static void WaitFor(Func<bool> condition, int seconds = 30)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition() && DateTime.UtcNow < end)
				Thread.Sleep(5);
			Assert.True(condition());
		}
	}
}
