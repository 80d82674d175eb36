/*
 * Current and previous-frame value of one gamepad trigger. BaseGamePad copies Value into
 * LastFrameValue on each Update and reports a change when they differ.
 */
namespace Delta.InputSystem.Data
{
	public class GamePadTriggerData
	{
		#region Properties
		public GamePadTrigger GamePadTrigger { get; set; }
		public float LastFrameValue { get; set; }
		public float Value { get; set; }
		#endregion Properties

		#region Constructors
		public GamePadTriggerData(GamePadTrigger gamePadTrigger, float value, float lastFrameValue)
		{
			GamePadTrigger = gamePadTrigger;
			Value = value;
			LastFrameValue = lastFrameValue;
		}
		#endregion Constructors
	}
}
