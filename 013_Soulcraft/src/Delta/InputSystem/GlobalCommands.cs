using System.Collections.Generic;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.Utilities.Datatypes;

namespace Delta.InputSystem
{
	/// <summary>
	/// The commands every scene listens to, raised by the Input module each frame: the pointer
	/// ones from the touches and the left mouse button, the selection ones from the cursor keys,
	/// Enter and Escape of the keyboard and from the active gamepad.
	/// </summary>
	public class GlobalCommands
	{
		#region Constants
		/// <summary>
		/// Distance a held finger or mouse has to move before it counts as a drag.
		/// </summary>
		private const float DragThreshold = 0.01f;

		/// <summary>
		/// Pointer id of the mouse, set apart from the finger ids.
		/// </summary>
		private const int MousePointerId = -1;
		#endregion Constants

		#region Fields
		public readonly CommandEvent MouseMove = new CommandEvent("MouseMove");
		public readonly CommandEvent ClickBegin = new CommandEvent("ClickBegin");
		public readonly CommandEvent Click = new CommandEvent("Click");
		public readonly CommandEvent DragBegin = new CommandEvent("DragBegin");
		public readonly CommandEvent DragMove = new CommandEvent("DragMove");
		public readonly CommandEvent DragEnd = new CommandEvent("DragEnd");
		public readonly CommandEvent SelectionBack = new CommandEvent("SelectionBack");
		public readonly CommandEvent SelectionExecute = new CommandEvent("SelectionExecute");
		public readonly CommandEvent SelectionLeft = new CommandEvent("SelectionLeft");
		public readonly CommandEvent SelectionRight = new CommandEvent("SelectionRight");
		public readonly CommandEvent SelectionDown = new CommandEvent("SelectionDown");
		public readonly CommandEvent SelectionUp = new CommandEvent("SelectionUp");

		/// <summary>
		/// Start and last positions of the pointers, by pointer id.
		/// </summary>
		private readonly Dictionary<int, Point> pressPositions = new Dictionary<int, Point>();
		private readonly Dictionary<int, Point> lastPositions = new Dictionary<int, Point>();
		private readonly HashSet<int> draggingPointers = new HashSet<int>();
		#endregion Fields

		#region Internal Methods
		/// <summary>
		/// Raises this frame's commands from the devices that exist; any of them may be null.
		/// </summary>
		internal void Raise(BaseTouch touch, BaseMouse mouse, BaseKeyboard keyboard, BaseGamePad gamePad)
		{
			if (touch != null)
			{
				foreach (TouchData data in touch.ActiveButtons)
				{
					RaisePointer(data.Id, data.InputState, data.Position);
				}
			}
			if (mouse != null)
			{
				RaisePointer(MousePointerId, mouse.GetState(MouseButton.MouseLeft), mouse.Position);
			}
			if (keyboard != null)
			{
				RaiseSelection(SelectionBack, keyboard.GetState(KeyboardButton.Escape));
				RaiseSelection(SelectionExecute, keyboard.GetState(KeyboardButton.Enter));
				RaiseSelection(SelectionLeft, keyboard.GetState(KeyboardButton.CursorLeft));
				RaiseSelection(SelectionRight, keyboard.GetState(KeyboardButton.CursorRight));
				RaiseSelection(SelectionDown, keyboard.GetState(KeyboardButton.CursorDown));
				RaiseSelection(SelectionUp, keyboard.GetState(KeyboardButton.CursorUp));
			}
			if (gamePad != null)
			{
				RaiseSelection(SelectionBack, gamePad.GetState(GamePadButton.GamePadB));
				RaiseSelection(SelectionExecute, gamePad.GetState(GamePadButton.GamePadA));
				RaiseSelection(SelectionLeft, gamePad.GetState(GamePadButton.GamePadLeft));
				RaiseSelection(SelectionRight, gamePad.GetState(GamePadButton.GamePadRight));
				RaiseSelection(SelectionDown, gamePad.GetState(GamePadButton.GamePadDown));
				RaiseSelection(SelectionUp, gamePad.GetState(GamePadButton.GamePadUp));
			}
		}
		#endregion Internal Methods

		#region Private Methods
		private static void RaiseSelection(CommandEvent selection, InputState state)
		{
			if (state == InputState.Pressed)
			{
				selection.Raise(Point.Zero);
			}
		}

		/// <summary>
		/// A press gives ClickBegin; a held pointer that moved far enough gives DragBegin and then
		/// DragMove; letting go gives Click, or DragEnd after a drag. A mouse moving with the button
		/// up gives MouseMove.
		/// </summary>
		private void RaisePointer(int pointerId, InputState state, Point position)
		{
			Point lastPosition;
			bool moved = !lastPositions.TryGetValue(pointerId, out lastPosition) || lastPosition != position;
			lastPositions[pointerId] = position;
			switch (state)
			{
				case InputState.Pressed:
					pressPositions[pointerId] = position;
					draggingPointers.Remove(pointerId);
					ClickBegin.Raise(position);
					break;

				case InputState.IsPressed:
					if (draggingPointers.Contains(pointerId))
					{
						if (moved)
						{
							DragMove.Raise(position);
						}
					}
					else if (!pressPositions.ContainsKey(pointerId))
					{
						pressPositions[pointerId] = position;
					}
					else if (Point.Distance(pressPositions[pointerId], position) > DragThreshold)
					{
						draggingPointers.Add(pointerId);
						DragBegin.Raise(position);
					}
					break;

				case InputState.Released:
					pressPositions.Remove(pointerId);
					if (draggingPointers.Remove(pointerId))
					{
						DragEnd.Raise(position);
					}
					else
					{
						Click.Raise(position);
					}
					break;

				default:
					if (moved && pointerId == MousePointerId)
					{
						MouseMove.Raise(position);
					}
					break;
			}
		}
		#endregion Private Methods
	}
}
