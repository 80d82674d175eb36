/*
 * Value of one GenericDevice trigger slot and its value from the previous Update. Id is the slot
 * index, and both values start equal.
 */
namespace Delta.InputSystem.Data
{
	public class TriggerData
	{
		#region Properties
		public int Id { get; set; }
		public float LastFrameValue { get; set; }
		public float Value { get; set; }
		#endregion Properties

		#region Constructors
		public TriggerData(int id, float value, float lastFrameValue)
		{
			Id = id;
			Value = value;
			LastFrameValue = lastFrameValue;
		}
		#endregion Constructors
	}
}
