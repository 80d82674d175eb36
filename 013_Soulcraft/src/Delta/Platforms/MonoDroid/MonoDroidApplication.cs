/*
 * Android implementation of the engine application: starting the loop records this instance as
 * Current, checks that a window and a time source exist, computes the aspect ratio, and hands
 * control to the game view's run loop.
 */
using Android.Runtime;
using BralaVan;
using Engine = BralaVan;

namespace Delta.Platforms.MonoDroid
{
	[Preserve(AllMembers = true)]
	public class MonoDroidApplication : Engine.Application
	{
		internal static new MonoDroidApplication Current { get; private set; }
		internal static new bool AppHasQuit
		{
			get
			{
				return Engine.Application.quit;
			}
		}
		protected override void StartExecutionLoop()
		{
			Current = this;
			if (Engine.Application.Window == null || Engine.Dynamic.Factory.Create<Time>() == null)
			{
				Utilities.Helpers.Log.Warning("Window or Time was null, cannot start application loop");
				return;
			}
			hasStartedYet = true;
			Screen.CalculateAspectRatio();
			MonoDroidActivity.OurGameView.Run();
		}
	}
}
