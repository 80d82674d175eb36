using Delta.Utilities.Datatypes;

namespace Delta.InputSystem
{
	/// <summary>
	/// One global input event, named after the command list that raised it (for example "Click"),
	/// with its position in quadratic screen space. All handlers of the list get the same command,
	/// so a handler that took care of it tells the others through IsHandled.
	/// </summary>
	public class Command
	{
		#region Properties
		public string EventName { get; private set; }
		public Point Position { get; private set; }
		public bool IsHandled { get; set; }
		#endregion Properties

		#region Constructors
		public Command(string eventName, Point position)
		{
			EventName = eventName;
			Position = position;
		}
		#endregion Constructors
	}
}
