/*
 * Touch device whose touches live only in the active list as TouchData and are found by a linear
 * search on Id. SetCachedState is empty, so no state cache is used and touch ids need not fit an
 * array.
 */
using Delta.InputSystem.Data;

namespace Delta.InputSystem.Devices
{
	public abstract class BaseTouch : BaseDevice
	{
		public BaseTouch()
		{
			DeviceType = DeviceType.Touch;
		}
		#region Public Methods
		public override InputState GetState(int id)
		{
			var data = GetActiveTouch(id);
			if (data != null)
			{
				return data.InputState;
			}
			else
			{
				return InputState.NotPressed;
			}
		}

		public TouchData GetActiveTouch(int id)
		{
			foreach (var data in activeButtons)
			{
				if (data.Id == id)
				{
					// Every entry must be TouchData; any other BaseData subclass makes this cast
					// throw.
					return (TouchData)data;
				}
			}
			return null;
		}
		#endregion Public Methods

		#region Internal Methods
		protected internal override void Update()
		{
			base.Update();

			// Runs after base.Update, so touches removed in this step are no longer in the list.
			foreach (var data in activeButtons)
			{
				var touch = (TouchData)data;
				touch.LastFramePosition = touch.Position;
			}
		}
		#endregion Internal Methods

		protected override void SetCachedState(BaseData data)
		{
		}
	}
}
