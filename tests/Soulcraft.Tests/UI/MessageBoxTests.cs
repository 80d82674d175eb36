/*
 * Checks which of a message box's four buttons are shown for each button set, and which answer
 * each release reports. CreateBox adds the children the box expects and then calls
 * AssignReferences. Each test calls ShowMessageBox with a callback that appends to answers, opens
 * the box and releases buttons through PressableButton. Answers collect across calls in order, so
 * one list checks a whole sequence of presses.
 */
using System.Collections.Generic;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Menu;
using Xunit;
using MessageButton = Soulcraft.UI.Scenes.Popups.Menu.MessageBoxPopup.MessageButton;
using MessageResult = Soulcraft.UI.Scenes.Popups.Menu.MessageBoxPopup.MessageResult;

namespace Soulcraft.Tests.UI
{
	[Collection("Engine")]
	public class MessageBoxTests
	{
		/// <summary>
		/// An action button whose release the test can trigger, as a touch on it would.
		/// </summary>
		private class PressableButton : ActionButton
		{
			public void Release()
			{
				// Calls the release handler directly, with Point.Zero as the position.
				OnReleased(Point.Zero);
			}
		}

		private readonly List<MessageResult> answers = new List<MessageResult>();
		/// <summary>
		/// Filled by CreateBox; indexes 0 to 3 run from the left button to the right one.
		/// </summary>
		private readonly PressableButton[] buttons = new PressableButton[4];

		/// <summary>
		/// The box with the children its layout names: four buttons, a headline and a text.
		/// </summary>
		private MessageBoxPopup CreateBox()
		{
			var box = new MessageBoxPopup(false);
			string[] names = { "ButtonLeft", "ButtonCenterLeft", "ButtonCenterRight", "ButtonRight" };
			for (int i = 0; i < names.Length; i++)
			{
				buttons[i] = new PressableButton { Identifier = names[i] };
				box.Add(buttons[i]);
			}
			box.Add(new Label { Identifier = "Headline" });
			box.Add(new Label { Identifier = "HintLabel" });
			// Called only after all children are added, so the box can pick them up.
			box.AssignReferences();
			return box;
		}

		[Fact]
		public void YesNoBoxAnswersYesOnTheLeftButtonAndNoOnTheRightButtonAndOnBack()
		{
			MessageBoxPopup box = CreateBox();
			box.ShowMessageBox("Title", "Text", MessageButton.YesNo, answers.Add);
			box.Open();

			Assert.True(buttons[0].Visible);
			Assert.False(buttons[1].Visible);
			Assert.False(buttons[2].Visible);
			Assert.True(buttons[3].Visible);

			buttons[0].Release();
			buttons[3].Release();
			// Back on a yes/no box answers No, the same as the right button.
			box.OnBack(null);
			Assert.Equal(new[] { MessageResult.Yes, MessageResult.No, MessageResult.No }, answers);
		}

		[Fact]
		public void OkBoxShowsOnlyTheRightButtonAndYesNoCancelKeepsTheMiddleForNo()
		{
			MessageBoxPopup box = CreateBox();
			box.ShowMessageBox("Title", "Text", MessageButton.OK, answers.Add);
			box.Open();
			Assert.False(buttons[0].Visible);
			Assert.True(buttons[3].Visible);
			buttons[3].Release();
			// Closed before the next ShowMessageBox, so the same box is reused for a second set of
			// buttons.
			box.Close();

			box.ShowMessageBox("Title", "Text", MessageButton.YesNoCancel, answers.Add);
			box.Open();
			Assert.True(buttons[2].Visible);
			// With three choices, the centre-right button answers No and the right one answers
			// Cancel.
			buttons[2].Release();
			buttons[3].Release();
			Assert.Equal(new[] { MessageResult.OK, MessageResult.No, MessageResult.Cancel }, answers);
		}
	}
}
