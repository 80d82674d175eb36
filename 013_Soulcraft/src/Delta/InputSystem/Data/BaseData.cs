/*
 * Common record for one tracked input. Id indexes the device's state cache, InputState is the
 * current phase, and the two counts queue transitions that BaseDevice.Update applies one per
 * frame.
 */
namespace Delta.InputSystem.Data
{
	public abstract class BaseData
	{
		#region Properties
		public InputState InputState { get; internal set; }
		public int PressedCount { get; set; }
		public int ReleasedCount { get; set; }
		public int Id { get; set; }
		#endregion Properties

		#region Constructors
		public BaseData(int id, InputState inputState)
		{
			Id = id;
			InputState = inputState;
			PressedCount = 0;
			ReleasedCount = 0;
		}
		#endregion Constructors

		#region Methods
		public override string ToString()
		{
			return "InputState = " + InputState.ToString() + ", PressCount = " + PressedCount.ToString() +
				", ReleaseCount = " + ReleasedCount.ToString();
		}
		#endregion Methods
	}
}
