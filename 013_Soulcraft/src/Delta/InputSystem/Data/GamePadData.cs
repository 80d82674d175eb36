/*
 * Stores a GamePadButton as the integer Id of BaseData, and GamePadButton casts it back. That
 * value also indexes the gamepad state cache.
 */
using Delta.InputSystem.Buttons;

namespace Delta.InputSystem.Data
{
	public class GamePadData : BaseData
	{
		#region Properties
		public GamePadButton GamePadButton
		{
			get
			{
				return (GamePadButton)Id;
			}
		}
		#endregion Properties

		#region Constructors
		public GamePadData(GamePadButton id, InputState inputState)
			: base((int)id, inputState)
		{
		}
		#endregion Constructors
	}
}
