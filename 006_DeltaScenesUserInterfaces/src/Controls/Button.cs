using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.InputSystem;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Scenes.Enums;

namespace Delta.Scenes.UserInterfaces.Controls
{
	/// <summary>
	/// A button executes code if the user clicks on the button or chooses it.
	/// </summary>
	public class Button : Label
	{
		#region Constants

		/// <summary>
		/// The name of the class, which gets used for saving and detecting problems.
		/// </summary>
		private const string SavingClassName = "UIButtonControl";

		/// <summary>
		/// The version of the button which is full supported. If the stored version is larger than this value the button has to get fixed.
		/// </summary>
		private const int WorkingVersion = 1;

		#endregion
		#region Events

		/// <summary>
		/// Gets called if the button gets cliked.
		/// </summary>
		public event ControlInputEvent Clicked;

		/// <summary>
		/// Gets called if the button gets pressed.
		/// </summary>
		public event ControlInputEvent Pressed;

		#endregion
		#region Properties

		/// <summary>
		/// Gets the fallback design, which gets used if there was no design specified.
		/// </summary>
		/// <value>The fallback design which gets used, if the user doesn't specify a design.</value>
		protected override UIElementDesign FallbackDesign
		{
			get { return UITheme.Current.ButtonDesign; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets called when this control gets some input which is route through the user interface.
		/// </summary>
		/// <param name="inputEvent">The input event.</param>
		public override void OnInputEvent(Command inputEvent)
		{
			if (inputEvent.IsHandled)
			{
				return;
			}

			switch (inputEvent.EventName)
			{
				//Normal click
				case "ClickBegin":
					// The press is marked handled so no other element reacts to the same
					// ClickBegin.
					State = ControlState.Pressed;
					inputEvent.IsHandled = true;

					if (Pressed != null)
					{
						Pressed(this, inputEvent);
					}

					break;
				case "Click":
				case "SelectionExecute":
					// OnClicked runs first so derived controls can mark the event handled and
					// suppress the Clicked event.
					OnClicked(inputEvent);

					if (Clicked != null && !inputEvent.IsHandled)
					{
						Clicked(this, inputEvent);
					}
					// Selection through the keyboard keeps the current state, because its position
					// says nothing about the pointer.
					if (State != ControlState.Invisible && inputEvent.EventName != "SelectionExecute")
					{
						// After a click the state becomes Hovered while the pointer is still over
						// the button, otherwise Enabled.
						State = IsInControl(inputEvent.Position) ? ControlState.Hovered : ControlState.Enabled;
					}

					// Nothing else sets IsHandled here, so this warns unless OnClicked or a
					// Clicked handler marked the event handled.
					if (!inputEvent.IsHandled)
					{
						Log.Warning("There is no code which handles the '" + inputEvent.EventName + "' event, which seems to be strange.");
					}
					break;

				default:
					base.OnInputEvent(inputEvent);
					break;
			}
		}

		/// <summary>
		/// Gets called when the button gets clicked.
		/// </summary>
		protected virtual void OnClicked(Command inputEvent)
		{
		}

		#endregion
	}
}
