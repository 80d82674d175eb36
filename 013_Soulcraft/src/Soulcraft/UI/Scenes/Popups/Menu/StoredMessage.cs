/*
 * Holds a message box's title, text, buttons and optional result callback so it can be shown
 * later; the three-argument constructor leaves the callback null.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
	public class StoredMessage
	{
		public string Title;
		public string Message;
		public MessageBoxPopup.MessageButton Buttons;
		public MessageBoxPopup.MessageResultDelegate ResultDelegate;

		public StoredMessage(string title, string message, MessageBoxPopup.MessageButton buttons) : this(title, message, buttons, null)
		{
		}

		public StoredMessage(string title, string message, MessageBoxPopup.MessageButton buttons, MessageBoxPopup.MessageResultDelegate resultDelegate)
		{
			Title = title;
			Message = message;
			this.Buttons = buttons;
			ResultDelegate = resultDelegate;
		}
	}
}
