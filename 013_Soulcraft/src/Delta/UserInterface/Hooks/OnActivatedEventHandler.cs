using Delta.UserInterface.Base;

namespace Delta.UserInterface.Hooks
{
	/// <summary>
	/// Code run when a hook fires. Returns true when it handled the event.
	/// </summary>
	public delegate bool OnActivatedEventHandler(BaseElement sender);
}
