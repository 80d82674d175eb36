using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.Utilities.Helpers;
using BralaVan.Dynamic.Attributes;
using System.Collections.Generic;
using BralaVan;

namespace Delta.InputSystem.Devices
{
	/// <summary>
	/// Handles device specific stuff.
	/// This class has to be configured in separate assemblies/platforms.
	/// </summary>
	public abstract class BaseKeyboard : BaseDevice
	{
		#region Fields
		/// <summary>
		/// Holds every KeyboardButton value except KeyboardCursor; subclasses use it to filter
		/// which raw key codes are tracked.
		/// </summary>
		private readonly HashSet<int> keycodeWhiteList;
		#endregion Fields

		#region Properties
		public string InputText { get; set; }
		public bool LastInputFromRemote { get; protected set; }
		#endregion Properties

		#region Constructors
		/// <summary>
		/// Constructs a new InputDevice.
		/// </summary>
		public BaseKeyboard()
		{
			DeviceType = DeviceType.Keyboard;
			// Fixed size, not taken from the enum, so every KeyboardButton value must stay below
			// 228 or SetCachedState will index past the end.
			int buttonCount = 228;
			cachedInputStates = new InputState[buttonCount];
			keycodeWhiteList = new HashSet<int>();
			InputText = "";
			var values = Delta.Utilities.Helpers.EnumHelper.GetValues<KeyboardButton>();
			foreach (var value in values)
			{
				if (value != KeyboardButton.KeyboardCursor)
				{
					keycodeWhiteList.Add((int)value);
				}
			}
		}
		#endregion Constructors

		#region Methods

		#region Public Methods
		/// <summary>
		/// Similar to the GetState[...] methods from GamePad and Mouse: if you wish it is just a wrapper for encapsulation.
		/// </summary>
		public InputState GetState(KeyboardButton keyboardButton)
		{
			return this.GetState((int)keyboardButton);
		}
		#endregion Public Methods

		#region Protected Methods
		protected bool ContainsKeyboardButton(int keyCode)
		{
			return keycodeWhiteList.Contains(keyCode);
		}
		#endregion Protected Methods

		#endregion Methods

	}
}
