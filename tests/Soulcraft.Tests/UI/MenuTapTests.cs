/*
 * Drives the real menu through simulated touches. MenuSteps.Start launches the host with a
 * per-frame callback that drains a queue of actions, so work that must run on the frame thread is
 * enqueued while the test thread only waits through HostSteps.WaitFor. The test first closes any
 * open message boxes. It then walks every sub tab and presses the right button to reach the play
 * page. Finally it returns to the home page and stops the host in finally.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Android.Views;
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Soulcraft.Tests.Engine;
using Soulcraft.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Xunit;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// Taps go the way of the host's: finger down and up on the activity at a pixel, while the
	/// frames run, so the engine's hit test on the real layouts decides which control gets them.
	/// </summary>
	[Collection("Engine")]
	public class MenuTapTests
	{
		private readonly HostSteps host;
		/// <summary>
		/// Filled by the test thread and drained by the frame callback; ConcurrentQueue lets both
		/// threads use it without locks.
		/// </summary>
		private readonly ConcurrentQueue<Action> onFrame = new ConcurrentQueue<Action>();

		public MenuTapTests()
		{
			host = MenuSteps.Start(delegate
			{
				// Runs every action queued since the last frame, in order, on the frame thread.
				Action action;
				while (onFrame.TryDequeue(out action))
				{
					action();
				}
			});
		}

		private RootScene Root
		{
			get { return Program.RootScene; }
		}

		private BaseMainPage ActivePage
		{
			get { return Root.GetActivePage() as BaseMainPage; }
		}

		private void Tap(BaseElement element)
		{
			// Pixels per screen unit is the pixel width over the area width, used for both axes;
			// for example, 1024 pixels over a width of 1 gives 1024. Subtracting the area's left
			// and top maps the area's corner to pixel 0.
			float unit = Screen.ActualWidth / Screen.Area.Width;
			float x = (element.DrawArea.Center.X - Screen.Area.Left) * unit;
			float y = (element.DrawArea.Center.Y - Screen.Area.Top) * unit;
			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Down, 0,
				new[] { 0 }, new[] { x }, new[] { y }));
			// The pause lets frames run between down and up, so the engine handles the press
			// before the release.
			Thread.Sleep(100);
			host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, MotionEventActions.Up, 0,
				new[] { 0 }, new[] { x }, new[] { y }));
			Thread.Sleep(100);
		}

		[Fact]
		public void TapsOnTheSubTabsOpenTheirSubPagesAndPlayGoesToThePlayPage()
		{
			try
			{
				onFrame.Enqueue(delegate
				{
					// Any open message box is dismissed with OnBack until none is left, then the
					// home tab is selected, all inside one frame.
					var box = Root.GetUIInstance<MessageBoxPopup>();
					while (Root.IsAnyMessageBoxOpen())
					{
						box.OnBack(null);
					}
					Root.SwitchTab(typeof(MainPage), typeof(MainHomePage));
				});
				// Waits until the queued action has run, no box is open and the home sub page is
				// active.
				HostSteps.WaitFor(() => onFrame.IsEmpty && !Root.IsAnyMessageBoxOpen() &&
					ActivePage is MainPage && ActivePage.GetActiveSubPage() is MainHomePage);

				MainPage main = (MainPage)ActivePage;
				// Starts at 1 because sub page 0 is the home page, which is already active. The
				// tab names count from 1, so sub page i is opened by "Subtab" plus i + 1.
				for (int i = 1; i < main.GetSubPages().Count; i++)
				{
					Tap(main.GetChild<AnchorButton>("Subtab" + (i + 1), true));
					BaseSubPage subPage = main.GetSubPages()[i];
					HostSteps.WaitFor(() => main.GetActiveSubPage() == subPage && subPage.Visible);
				}

				Tap(main.GetChild<AnchorButton>("Subtab1", true));
				HostSteps.WaitFor(() => main.GetActiveSubPage() is MainHomePage);
				Tap(Root.GetChild<Panel>("ButtonPannel").GetChild<ActionButton>("ButtonRight"));
				HostSteps.WaitFor(() => ActivePage is PlayPage);

				// Leaves the menu on the home page for tests that run after this one.
				onFrame.Enqueue(() => Root.SwitchTab(typeof(MainPage), typeof(MainHomePage)));
				HostSteps.WaitFor(() => ActivePage is MainPage && ActivePage.GetActiveSubPage() is MainHomePage);
			}
			finally
			{
				// Stops the host even when a wait fails.
				host.Stop();
			}
		}
	}
}
