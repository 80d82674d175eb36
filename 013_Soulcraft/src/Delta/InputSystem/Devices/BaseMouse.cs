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
	public abstract class BaseMouse : BaseDevice
	{
		#region Fields
		private float lastFrameScrollWheelData;
		private float thisFrameScrollWheelValue;
		#endregion Fields

		#region Properties
		public Point Position { get; protected set; }
		public Point LastFramePosition { get; protected set; }
		public float ScrollWheelDelta { get; protected set; }
		public float TotalScrollWheelData { get; protected set; }
		#endregion Properties

		#region Constructors
		/// <summary>
		/// Constructs a new InputDevice.
		/// </summary>
		public BaseMouse()
		{
			DeviceType = DeviceType.Mouse;
			int buttonCount = EnumHelper.GetCount<MouseButton>();
			cachedInputStates = new InputState[buttonCount];

			Position = Point.Zero;
			LastFramePosition = Point.Zero;
			TotalScrollWheelData = 0;
			ScrollWheelDelta = 0;
		}
		#endregion Constructors

		#region Methods

		#region Public Methods
		public InputState GetState(MouseButton mouseButton)
		{
			return GetState((int)mouseButton);
		}
		#endregion Public Methods

		#region Internal Methods
		/// <summary>
		/// The scroll delta is taken against the total that was seen on the previous Update call,
		/// which thisFrameScrollWheelValue still holds until it is overwritten after the
		/// subtraction.
		/// </summary>
		protected internal override void Update()
		{
			base.Update();

			// LastFramePosition is set equal to Position here, so a subclass must update Position
			// after this call for the pair to differ.
			LastFramePosition = Position;

			// Now we calculate the delta and the last frame scroll wheel data.
			ScrollWheelDelta = TotalScrollWheelData - thisFrameScrollWheelValue;
			lastFrameScrollWheelData = thisFrameScrollWheelValue;
			thisFrameScrollWheelValue = TotalScrollWheelData;
		}
		#endregion Internal Methods

		#endregion Methods

	}
}
