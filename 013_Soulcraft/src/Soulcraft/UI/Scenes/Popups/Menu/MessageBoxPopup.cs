using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	/// <summary>
	/// Message box of the menu: a title, a text and up to three buttons. Pressing a button hands
	/// its result to ResultDelegate. The right button is always the one that backs out (OK, Cancel
	/// or No), so going back gives the same result as pressing it.
	/// </summary>
	[UICache]
	public class MessageBoxPopup : BasePopupScene
	{
		public enum MessageButton
		{
			OK,
			OKCancel,
			YesNoCancel,
			YesNo,
			RetryCancel,
		}

		public enum MessageResult
		{
			/// <summary>
			/// Invalid comes first, so it is the default value of a MessageResult.
			/// </summary>
			Invalid,
			OK,
			Cancel,
			Yes,
			No,
			Retry,
		}

		public delegate void MessageResultDelegate(MessageResult result);

		/// <summary>
		/// Gets the result of the pressed button. ShowMessageBox replaces it with the caller's
		/// delegate.
		/// </summary>
		public MessageResultDelegate ResultDelegate;

		/// <summary>
		/// The result of each button, in the order of the button bar; Invalid for a hidden button.
		/// </summary>
		private readonly MessageResult[] buttonResults;

		public MessageBoxPopup() : this(false)
		{
		}

		public MessageBoxPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
		{
			contentName = "WarningDelete";
			buttonResults = new MessageResult[4];
		}

		/// <summary>
		/// Sets up the box; it shows when it is opened.
		/// </summary>
		public void ShowMessageBox(string title, string message, MessageButton buttons, MessageResultDelegate resultDelegate)
		{
			HeaderText = title;
			DetailText = message;
			ResultDelegate = resultDelegate;

			for (int i = 0; i < buttonResults.Length; i++)
			{
				buttonResults[i] = MessageResult.Invalid;
			}

			switch (buttons)
			{
				case MessageButton.OK:
					buttonResults[3] = MessageResult.OK;
					break;
				case MessageButton.OKCancel:
					buttonResults[0] = MessageResult.OK;
					buttonResults[3] = MessageResult.Cancel;
					break;
				case MessageButton.YesNoCancel:
					buttonResults[0] = MessageResult.Yes;
					buttonResults[2] = MessageResult.No;
					buttonResults[3] = MessageResult.Cancel;
					break;
				case MessageButton.YesNo:
					buttonResults[0] = MessageResult.Yes;
					buttonResults[3] = MessageResult.No;
					break;
				case MessageButton.RetryCancel:
					buttonResults[0] = MessageResult.Retry;
					buttonResults[3] = MessageResult.Cancel;
					break;
			}

			DisableButton(ButtonFlags.Left | ButtonFlags.LeftCenter | ButtonFlags.RightCenter | ButtonFlags.Right);
			ButtonFlags[] flags = { ButtonFlags.Left, ButtonFlags.LeftCenter, ButtonFlags.RightCenter, ButtonFlags.Right };
			for (int i = 0; i < buttonResults.Length; i++)
			{
				if (buttonResults[i] != MessageResult.Invalid)
				{
					EnableButton(flags[i]);
				}
			}
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			// The layout's confirm button belongs to the warning popups that share it.
			BaseElement confirmButton = GetChild("ButtonRight0", true);
			if (confirmButton != null)
			{
				confirmButton.Visible = false;
			}
		}

		public override void Open()
		{
			base.Open();

			// The right button already backs out through OnBack. The handler is taken off first,
			// so a box opened again answers once per press.
			for (int i = 0; i < 3; i++)
			{
				if (buttonBar[i] != null)
				{
					buttonBar[i].Released -= OnResultButtonReleased;
					if (buttonResults[i] != MessageResult.Invalid)
					{
						buttonBar[i].Released += OnResultButtonReleased;
					}
				}
			}

			for (int i = 0; i < buttonBar.Count; i++)
			{
				if (buttonBar[i] != null && buttonResults[i] != MessageResult.Invalid)
				{
					buttonBar[i].ButtonLabel.Text = Localization.Get("button_" + buttonResults[i].ToString().ToLower());
				}
			}
		}

		/// <summary>
		/// Going back answers like the right button. The root scene closes the box when it gets the
		/// result.
		/// </summary>
		public override void OnBack(BaseControl sender)
		{
			SendResult(buttonResults[3]);
		}

		private void OnResultButtonReleased(BaseControl sender)
		{
			int index = buttonBar.IndexOf(sender as Buttons.ActionButton);
			if (index >= 0)
			{
				SendResult(buttonResults[index]);
			}
		}

		private void SendResult(MessageResult result)
		{
			MessageResultDelegate resultDelegate = ResultDelegate;
			if (resultDelegate != null)
			{
				resultDelegate(result);
			}
		}
	}
}
