using System;
using System.Linq;
using Android.Views;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Scenes;
using Soulcraft.Tests.Engine;
using Soulcraft.UI.Buttons;
using Xunit;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// The level mode's scene is opened as the program opens it for "Level NAME" and runs in the
	/// frames as the program's override scene.
	/// </summary>
	[Collection("Engine")]
	public class LevelEditorTests
	{
		private int frames;

		[Fact]
		public void TapsOnTheTierButtonsChangeTheTierAndStartGameIsUnderItsLabel()
		{
			var host = new HostSteps();
			var editor = (BaseScene)Activator.CreateInstance(typeof(Program).Assembly.GetType("Soulcraft.UI.Scenes.LevelEditorScene"), true);
			editor.Load();
			editor.AssignReferences();
			editor.Open();
			host.CreateSurface(delegate
			{
				Program.OverrideScene.Update();
				frames++;
			});
			try
			{
				HostSteps.WaitFor(() => frames > 2);
				Label tier = editor.GetChildren<Label>().Single();
				ActionButton start = editor.GetChildren<ActionButton>().Single(button => button.ButtonLabel.Text == "Start Game");

				// Increase Tier sits a quarter of the screen right of the centre, above the tier.
				Tap(960, 285);
				Tap(960, 285);
				HostSteps.WaitFor(() => tier.Text == "Tier: 3");
				Assert.Same(start, editor.GetIntersectedElement(start.DrawArea.Center)?.Parent);
			}
			finally
			{
				host.Stop();
				Program.OverrideScene = null;
			}
		}

		private void Tap(float x, float y)
		{
			foreach (MotionEventActions action in new[] { MotionEventActions.Down, MotionEventActions.Up })
			{
				Delta.Platforms.MonoDroid.MonoDroidActivity.Current.DispatchTouchEvent(
					new MotionEvent(InputDevice.Touchscreen, action, 0, new[] { 0 }, new[] { x }, new[] { y }));
				int frame = frames;
				HostSteps.WaitFor(() => frames > frame + 2);
			}
		}
	}
}
