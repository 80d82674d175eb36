/*
 * Device built from up to 40 buttons, 10 sticks and 10 triggers that callers place into the public
 * slot arrays, with the array index as the id. Update first advances existing button states, then
 * polls each filled button slot and turns a change into a ChangeState event. It also copies stick
 * and trigger values into data objects that are created the first time a slot is seen.
 */
using Delta.InputSystem.Buttons;
using Delta.Utilities;
using Delta.InputSystem.Data;
using Delta.InputSystem.Interfaces;
using Delta.InputSystem.interfaces;
using Delta.Utilities.Datatypes;
using Point = Delta.Utilities.Datatypes.Point;

namespace Delta.InputSystem.Devices
{
    public class GenericDevice : BaseDevice
    {
		#region Fields
		private const int MaxButtonCount = 40;
		private const int MaxStickCount = 10;
		private const int MaxTriggerCount = 10;
		protected StickData[] stickDatas;
		protected TriggerData[] triggerDatas;
		#endregion Fields

		#region Properties
		public IButton[] Buttons;
		public IStick[] Sticks;
		public ITrigger[] Trigger;
		#endregion Properties

		#region Constructors
        /// <summary>
        /// Constructs a new InputDevice.
        /// </summary>
        public GenericDevice()
        {
			Buttons = new IButton[MaxButtonCount];
			Sticks = new IStick[MaxStickCount];
			Trigger = new ITrigger[MaxTriggerCount];

			cachedInputStates = new InputState[MaxButtonCount];
			stickDatas = new StickData[MaxStickCount];
			triggerDatas = new TriggerData[MaxTriggerCount];
        }
        #endregion Constructors

        #region Methods

        #region Internal Methods
        protected internal override void Update()
        {
            base.Update();

			for (int i = 0; i < MaxButtonCount; i++)
			{
				if (Buttons[i] != null)
				{
					if (Buttons[i].IsPressed)
					{
						// Only a NotPressed button starts a press, so holding it down sends no
						// repeated events.
						if (cachedInputStates[i] == InputState.NotPressed)
						{
							ChangeState(new ButtonData(i, InputState.Pressed));
						}
					}
					else
					{
						// A release is only sent while the cache shows the button down; a button
						// already in Released sends nothing.
						if (cachedInputStates[i] == InputState.Pressed || cachedInputStates[i] == InputState.IsPressed)
						{
							ChangeState(new ButtonData(i, InputState.Released));
						}
					}
				}
			}

			for(int i = 0; i < MaxStickCount; i++)
			{
				if(Sticks[i] != null)
				{
					// The first time a slot is seen, both positions are set to the current one, so
					// the slot reports no movement on that frame.
					if(stickDatas[i] == null)
						stickDatas[i] = new StickData(i, Sticks[i].StickPosition, Sticks[i].StickPosition);

					stickDatas[i].LastFramePosition = stickDatas[i].Position;
					stickDatas[i].Position = Sticks[i].StickPosition;
				}
			}

			for (int i = 0; i < MaxTriggerCount; i++)
			{
				if (Trigger[i] != null)
				{
					if (triggerDatas[i] == null)
						triggerDatas[i] = new TriggerData(i, Trigger[i].Value, Trigger[i].Value);

					triggerDatas[i].LastFrameValue = triggerDatas[i].Value;
					triggerDatas[i].Value = Trigger[i].Value;
				}
			}
        }
		#endregion Internal Methods

		public Point GetStickPosition(int id)
		{
			// id must be 0 to 9; an empty stick slot returns Point.Zero.
			if (stickDatas[id] == null)
			{
				return Point.Zero;
			}
			return stickDatas[id].Position;
		}

		public float GetTriggerValue(int id)
		{
			// id must be 0 to 9; a trigger slot that was never filled reads 0.
			if (triggerDatas[id] == null)
			{
				return 0;
			}
			return triggerDatas[id].Value;
		}
		#endregion Methods
	}
}
