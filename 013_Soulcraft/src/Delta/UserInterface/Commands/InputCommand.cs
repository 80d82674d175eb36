using Delta.InputSystem.Buttons;
using Delta.Utilities.Datatypes;

namespace Delta.UserInterface.Commands
{
	/// <summary>
	/// One input event for the ui: what happened, where, and on which device.
	/// </summary>
	public class InputCommand
	{
		/// <summary>
		/// What happened. Controls may change it while they handle the command.
		/// </summary>
		public InputState State { get; set; }

		/// <summary>
		/// Position in screen space this frame.
		/// </summary>
		public Point Position { get; set; }

		/// <summary>
		/// Position in screen space the frame before.
		/// </summary>
		public Point LastPosition { get; set; }

		/// <summary>
		/// Identifies the finger, mouse or gamepad, so every device keeps its own focus.
		/// </summary>
		public int DeviceId { get; set; }

		/// <summary>
		/// The kind of device the command came from.
		/// </summary>
		public InputDevice Device { get; set; }

		/// <summary>
		/// The gamepad button of a gamepad command.
		/// </summary>
		public GamePadButton button;

		public InputCommand(InputState state, InputDevice device, int deviceId, Point position, Point lastPosition)
		{
			State = state;
			Device = device;
			DeviceId = deviceId;
			Position = position;
			LastPosition = lastPosition;
			button = GamePadButton.None;
		}

		public override string ToString()
		{
			return "InputCommand(" + State + ", " + Device + " " + DeviceId + ", " + Position + ")";
		}
	}
}
