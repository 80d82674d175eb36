/*
 * Position of one GenericDevice stick slot and its value from the previous Update. Id is the slot
 * index, and both positions start equal when the object is created.
 */
using Delta.Utilities.Datatypes;

namespace Delta.InputSystem.Data
{
	public class StickData
	{
		#region Properties
		public int Id { get; set; }
		public Point LastFramePosition { get; set; }
		public Point Position { get; set; }
		#endregion Properties

		#region Constructors
		public StickData(int id, Point position, Point lastFramePosition)
		{
			Id = id;
			Position = position;
			LastFramePosition = lastFramePosition;
		}
		#endregion Constructors
	}
}
