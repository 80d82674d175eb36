/*
 * Current and previous-frame position of one gamepad stick. BaseGamePad copies Position into
 * LastFramePosition on each Update and reports a change when the two differ.
 */
using Delta.Utilities.Datatypes;

namespace Delta.InputSystem.Data
{
	public class GamePadStickData
	{
		#region Properties
		public GamePadStick GamePadStick { get; set; }
		public Point LastFramePosition { get; set; }
		public Point Position { get; set; }
		#endregion Properties

		#region Constructors
		public GamePadStickData(GamePadStick gamePadStick, Point position, Point lastFramePosition)
		{
			GamePadStick = gamePadStick;
			Position = position;
			LastFramePosition = lastFramePosition;
		}
		#endregion Constructors
	}
}
