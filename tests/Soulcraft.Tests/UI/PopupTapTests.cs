using System;
using System.Collections.Concurrent;
using Android.Views;
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Tests.Engine;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Tiles;
using Xunit;
using MessageResult = Soulcraft.UI.Scenes.Popups.Menu.MessageBoxPopup.MessageResult;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// The popups are opened as the character page opens them; the taps then go the host's way, as
	/// a finger's down and up at the pixel of a control's centre, and the engine's hit test on the
	/// popups' layouts decides which control gets them.
	/// </summary>
	[Collection("Engine")]
	public class PopupTapTests
	{
		private readonly HostSteps host;
		private readonly ConcurrentQueue<Action> onFrame = new ConcurrentQueue<Action>();
		private int frames;

		public PopupTapTests()
		{
			host = MenuSteps.Start(delegate
			{
				Action action;
				while (onFrame.TryDequeue(out action))
				{
					action();
				}
				frames++;
			});
		}

		private RootScene Root
		{
			get { return Program.RootScene; }
		}

		private void Tap(BaseElement element)
		{
			float unit = Screen.ActualWidth / Screen.Area.Width;
			float x = (element.DrawArea.Center.X - Screen.Area.Left) * unit;
			float y = (element.DrawArea.Center.Y - Screen.Area.Top) * unit;
			foreach (MotionEventActions action in new[] { MotionEventActions.Down, MotionEventActions.Up })
			{
				host.Activity.DispatchTouchEvent(new MotionEvent(InputDevice.Touchscreen, action, 0, new[] { 1 },
					new[] { x }, new[] { y }));
				int frame = frames;
				HostSteps.WaitFor(() => frames > frame + 2);
			}
		}

		/// <summary>
		/// Waits for the condition and then for a few frames more, so the frame that brought it
		/// about has ended before the next tap.
		/// </summary>
		private void WaitFramesAfter(Func<bool> condition)
		{
			HostSteps.WaitFor(condition);
			int frame = frames;
			HostSteps.WaitFor(() => frames > frame + 2);
		}

		[Fact]
		public void TapsReachTheNameFieldTheMessageBoxAboveThePopupAndTheResetConfirmation()
		{
			try
			{
				var naming = Root.GetUIInstance<CreateCharacterPopup>();
				var answers = new ConcurrentQueue<MessageResult>();
				onFrame.Enqueue(delegate
				{
					var box = Root.GetUIInstance<MessageBoxPopup>();
					while (Root.IsAnyMessageBoxOpen())
					{
						box.OnBack(null);
					}
					Root.SwitchTab(typeof(MainPage), typeof(MainCharacterPage));
				});
				HostSteps.WaitFor(() => (Root.GetActivePage() as BaseMainPage).GetActiveSubPage() is MainCharacterPage);
				onFrame.Enqueue(delegate
				{
					CharacterTile card = Root.GetClonedTile<CharacterTile>();
					card.Character = Root.Player;
					naming.LeftCard = card;
					Root.OpenPopupScene(naming);
				});
				WaitFramesAfter(() => Root.GetActivePopup() == naming && !Root.IsAnyMessageBoxOpen());

				Tap(naming.GetChild<TextBox>("AccountNameTextbox", true));
				HostSteps.WaitFor(() => Root.GetUIInstance<KeyboardPopup>().Visible);
				onFrame.Enqueue(() => Root.GetUIInstance<KeyboardPopup>().Hide());
				WaitFramesAfter(() => !Root.GetUIInstance<KeyboardPopup>().Visible);

				// A message box opened over the popup takes the tap on its own button.
				Root.ShowMessageBox("Title", "Text", MessageBoxPopup.MessageButton.YesNo, answers.Enqueue);
				WaitFramesAfter(() => Root.IsAnyMessageBoxOpen());
				Tap(Root.GetActiveMessageBox().buttonBar[0]);
				WaitFramesAfter(() => answers.Count == 1 && !Root.IsAnyMessageBoxOpen());
				Assert.Equal(MessageResult.Yes, answers.ToArray()[0]);

				Tap(naming.buttonBar[0]);
				WaitFramesAfter(() => !Root.IsAnyPopupOpen());

				// The reset warning confirms with a button of its own, which resets the character.
				BasePlayer before = Root.Player;
				long gold = (long)Root.AccountData.Gold;
				var reset = Root.GetUIInstance<ResetWarningPopup>();
				onFrame.Enqueue(delegate
				{
					Root.AccountData.Gold = gold + ShopHelper.CharacterCreationCosts;
					reset.Character = before;
					Root.OpenPopupScene(reset);
				});
				WaitFramesAfter(() => Root.GetActivePopup() == reset);
				Tap(reset.GetChild<ActionButton>("ButtonRight0", true));
				HostSteps.WaitFor(() => !Root.IsAnyPopupOpen() && Root.Player != before);
				Assert.Equal(gold, (long)Root.AccountData.Gold);

				onFrame.Enqueue(() => Root.SwitchTab(typeof(MainPage), typeof(MainHomePage)));
				HostSteps.WaitFor(() => (Root.GetActivePage() as BaseMainPage).GetActiveSubPage() is MainHomePage);
			}
			finally
			{
				host.Stop();
			}
		}
	}
}
