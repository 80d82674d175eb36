/*
 * Gamepad device built on BaseDevice. Buttons use the inherited state machine with a cache sized
 * to the GamePadButton enum. Two sticks and two triggers keep their current and previous values in
 * their own data objects. Update copies each current value into its last-frame slot before
 * advancing button states.
 */
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.InputSystem.Devices
{
	/// <summary>
	/// Handles device specific stuff.
	/// This class has to be configured in separate assemblies/platforms.
	/// </summary>
	public abstract class BaseGamePad : BaseDevice
	{
		#region Fields
		protected GamePadStickData leftStickData;
		protected GamePadStickData rightStickData;
		protected GamePadTriggerData leftTriggerData;
		protected GamePadTriggerData rightTriggerData;
		#endregion Fields

		#region Properties
		/// <summary>
		/// Default reported count; subclasses can override it.
		/// </summary>
		public virtual int NumberOfConnectedGamepads { get { return 4; } }
		#endregion Properties

		#region Constructors
		/// <summary>
		/// Constructs a new InputDevice.
		/// </summary>
		public BaseGamePad()
		{
			DeviceType = DeviceType.GamePad;
			int buttonCount = EnumHelper.GetCount<GamePadButton>();
			// GamePadButton values used as ids must be smaller than the enum's count to index this
			// cache.
			cachedInputStates = new InputState[buttonCount];

			leftStickData = new GamePadStickData(GamePadStick.LeftStick, Point.Zero, Point.Zero);
			rightStickData = new GamePadStickData(GamePadStick.RightStick, Point.Zero, Point.Zero);
			leftTriggerData = new GamePadTriggerData(GamePadTrigger.LeftTrigger, 0.0f, 0.0f);
			rightTriggerData = new GamePadTriggerData(GamePadTrigger.RightTrigger, 0.0f, 0.0f);
		}
		#endregion Constructors

		#region Methods

		#region Public Methods
		public abstract void Rumble(float setLeftRumble, float setRightRumble);

		public virtual bool HasRemoteGamepadConnected()
		{
			return false;
		}

		public virtual void Reload()
		{

		}

		public void ResetDevice()
		{
			// Only the cache is cleared. Entries still in the active list write their state back
			// on the next Update.
			var count = EnumHelper.GetCount<GamePadButton>();
			for (int i = 0; i < count; i++)
			{
				cachedInputStates[i] = InputState.NotPressed;
			}
		}

		public bool HasTriggerValueChanged(GamePadTrigger gamePadTrigger)
		{
			switch (gamePadTrigger)
			{
				case GamePadTrigger.LeftTrigger: return leftTriggerData.Value != leftTriggerData.LastFrameValue;
				case GamePadTrigger.RightTrigger: return rightTriggerData.Value != rightTriggerData.LastFrameValue;
				// Any other trigger value reports no change. Likewise GetTriggerValue returns 0,
				// and the stick methods return false or Point.Zero.
				default: return false;
			}
		}

		public float GetTriggerValue(GamePadTrigger gamePadTrigger)
		{
			switch (gamePadTrigger)
			{
				case GamePadTrigger.LeftTrigger: return leftTriggerData.Value;
				case GamePadTrigger.RightTrigger: return rightTriggerData.Value;
				default: return 0f;
			}
		}

		public bool HasStickPointChanged(GamePadStick gamePadStick)
		{
			switch (gamePadStick)
			{
				case GamePadStick.LeftStick: return leftStickData.Position != leftStickData.LastFramePosition;
				case GamePadStick.RightStick: return rightStickData.Position != rightStickData.LastFramePosition;
				default: return false;
			}
		}

		public Point GetStickPosition(GamePadStick gamePadStick)
		{
			switch (gamePadStick)
			{
				case GamePadStick.LeftStick: return leftStickData.Position;
				case GamePadStick.RightStick: return rightStickData.Position;
				default: return Point.Zero;
			}
		}

		public InputState GetState(GamePadButton gamePadButton)
		{
			return GetState((int)gamePadButton);
		}
		#endregion Public Methods

		#region Internal Methods
		protected internal virtual void Update()
		{
			// Right after this copy, each position and value equals its last-frame copy.
			// HasStickPointChanged and HasTriggerValueChanged therefore stay false until a
			// subclass writes a new value.
			leftStickData.LastFramePosition = leftStickData.Position;
			rightStickData.LastFramePosition = rightStickData.Position;
			leftTriggerData.LastFrameValue = leftTriggerData.Value;
			rightTriggerData.LastFrameValue = rightTriggerData.Value;
			base.Update();
		}
		#endregion Internal Methods

		#endregion Methods

	}
}
