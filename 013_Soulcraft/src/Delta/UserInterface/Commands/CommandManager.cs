using System.Collections.Generic;
using BralaVan;
using BralaVan.Dynamic;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using DeviceInputState = Delta.InputSystem.InputState;

namespace Delta.UserInterface.Commands
{
	/// <summary>
	/// Turns the touch, mouse and gamepad input of each frame into input commands and hands them
	/// to the root control, which passes them on to the control they hit.
	/// </summary>
	public class CommandManager : DynamicModule
	{
		/// <summary>
		/// Distance a held finger or mouse has to move before it counts as a drag.
		/// </summary>
		private const float DragThreshold = 0.01f;

		/// <summary>
		/// Device ids of the mouse and the gamepads, set apart from the finger ids.
		/// </summary>
		private const int MouseDeviceId = 100;
		private const int GamePadDeviceId = 200;

		private static CommandManager instance;

		/// <summary>
		/// Start positions of the held fingers or mouse, by device id.
		/// </summary>
		private Dictionary<int, Point> pressPositions;

		/// <summary>
		/// Device ids that are dragging.
		/// </summary>
		private HashSet<int> draggingDevices;

		private Point lastMousePosition;

		public static CommandManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CommandManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// The root control that receives the commands.
		/// </summary>
		public BaseControl Root { get; set; }

		/// <summary>
		/// The control each gamepad button works on. Buttons not listed go to the root.
		/// </summary>
		public Dictionary<GamePadButton, BaseControl> GamePadControlMapping { get; private set; }

		private CommandManager()
			: base("CommandManager", typeof(Input))
		{
			GamePadControlMapping = new Dictionary<GamePadButton, BaseControl>();
			pressPositions = new Dictionary<int, Point>();
			draggingDevices = new HashSet<int>();
			// The Input module comes into being with the first device asked for; the commands
			// are read from it, so it must exist from here on.
			Input.Generic.ToString();
		}

		/// <summary>
		/// Collects this frame's commands and sends them to the root control.
		/// </summary>
		public override void Run()
		{
			if (Root == null)
			{
				return;
			}

			var commands = new List<InputCommand>();
			CollectTouchCommands(commands);
			CollectMouseCommands(commands);
			CollectGamePadCommands(commands);

			Root.HandleInputCommands(commands);
		}

		/// <summary>
		/// Fingers count whichever device was used last: a touch is only listed while a finger
		/// is on the screen.
		/// </summary>
		private void CollectTouchCommands(List<InputCommand> commands)
		{
			foreach (TouchData touch in Input.Touch.ActiveButtons)
			{
				AddPointerCommand(commands, InputDevice.Touch, touch.Id, touch.InputState, touch.Position,
					touch.LastFramePosition);
			}
		}

		private void CollectMouseCommands(List<InputCommand> commands)
		{
			if (Input.ActiveDevice != InputSystem.Devices.DeviceType.Mouse)
			{
				return;
			}

			var mouse = Input.Mouse;
			var state = mouse.GetState(MouseButton.MouseLeft);
			if (state == DeviceInputState.NotPressed)
			{
				if (mouse.Position != lastMousePosition)
				{
					commands.Add(new InputCommand(InputState.Move, InputDevice.Mouse, MouseDeviceId, mouse.Position,
						lastMousePosition));
				}
			}
			else
			{
				AddPointerCommand(commands, InputDevice.Mouse, MouseDeviceId, state, mouse.Position, lastMousePosition);
			}
			lastMousePosition = mouse.Position;
		}

		/// <summary>
		/// A press gives Pressed; a held pointer that moved far enough gives DragStart and then
		/// Drag; letting go gives Released, or DragReleased after a drag.
		/// </summary>
		private void AddPointerCommand(List<InputCommand> commands, InputDevice device, int deviceId,
			DeviceInputState state, Point position, Point lastPosition)
		{
			switch (state)
			{
				case DeviceInputState.Pressed:
					pressPositions[deviceId] = position;
					draggingDevices.Remove(deviceId);
					commands.Add(new InputCommand(InputState.Pressed, device, deviceId, position, position));
					break;

				case DeviceInputState.IsPressed:
					if (draggingDevices.Contains(deviceId))
					{
						if (position != lastPosition)
						{
							commands.Add(new InputCommand(InputState.Drag, device, deviceId, position, lastPosition));
						}
					}
					else
					{
						Point start;
						if (!pressPositions.TryGetValue(deviceId, out start))
						{
							start = lastPosition;
							pressPositions[deviceId] = start;
						}
						if (Point.Distance(start, position) > DragThreshold)
						{
							draggingDevices.Add(deviceId);
							commands.Add(new InputCommand(InputState.DragStart, device, deviceId, position, lastPosition));
						}
					}
					break;

				case DeviceInputState.Released:
					var releasedState = draggingDevices.Remove(deviceId) ? InputState.DragReleased : InputState.Released;
					pressPositions.Remove(deviceId);
					commands.Add(new InputCommand(releasedState, device, deviceId, position, position));
					break;
			}
		}

		private void CollectGamePadCommands(List<InputCommand> commands)
		{
			if (Input.ActiveDevice != InputSystem.Devices.DeviceType.GamePad)
			{
				return;
			}

			var gamePad = Input.GamePad;
			foreach (GamePadData data in gamePad.ActiveButtons)
			{
				InputState state;
				if (data.InputState == DeviceInputState.Pressed)
				{
					state = InputState.GamePadPressed;
				}
				else if (data.InputState == DeviceInputState.Released)
				{
					state = InputState.GamePadReleased;
				}
				else
				{
					continue;
				}

				var command = new InputCommand(state, InputDevice.Gamepad, GamePadDeviceId + gamePad.Id, Point.Zero,
					Point.Zero);
				command.button = data.GamePadButton;
				commands.Add(command);
			}
		}
	}
}
