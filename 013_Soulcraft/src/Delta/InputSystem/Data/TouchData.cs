/*
 * A touch tracked by BaseTouch. The constructor takes the previous position before the current
 * one, and BaseTouch.Update copies Position into LastFramePosition each frame.
 */
using Delta.Utilities.Datatypes;

namespace Delta.InputSystem.Data
{
	public class TouchData : BaseData
	{
		#region Properties
		public Point LastFramePosition { get; set; }
		public Point Position { get; set; }
		#endregion Properties

		#region Constructors
		public TouchData(int id, Point lastFramePosition, Point position, InputState inputState)
			: base(id, inputState)
		{
			LastFramePosition = lastFramePosition;
			Position = position;
		}
		#endregion Constructors
	}
}
