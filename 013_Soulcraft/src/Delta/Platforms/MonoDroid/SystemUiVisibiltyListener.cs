using Android.Views;

namespace Delta.Platforms.MonoDroid
{
	/// <summary>
	/// Hides the status and navigation bars again whenever the system shows them, so the game
	/// stays in immersive full screen.
	/// </summary>
	[Android.Runtime.Preserve(AllMembers = true)]
	public class SystemUiVisibiltyListener : Java.Lang.Object, View.IOnSystemUiVisibilityChangeListener
	{
		private const SystemUiFlags ImmersiveFlags = SystemUiFlags.HideNavigation | SystemUiFlags.Fullscreen |
			SystemUiFlags.Immersive | SystemUiFlags.ImmersiveSticky | SystemUiFlags.LayoutStable |
			SystemUiFlags.LayoutHideNavigation | SystemUiFlags.LayoutFullscreen;

		private readonly Window window;

		public SystemUiVisibiltyListener(Window setWindow)
		{
			window = setWindow;
		}

		public void OnSystemUiVisibilityChange(StatusBarVisibility visibility)
		{
			if (((int)visibility & (int)SystemUiFlags.Fullscreen) == 0)
				window.DecorView.SystemUiVisibility = (StatusBarVisibility)((int)visibility | (int)ImmersiveFlags);
		}
	}
}
