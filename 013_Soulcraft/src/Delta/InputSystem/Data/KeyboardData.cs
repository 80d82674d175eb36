/*
 * Keeps a KeyboardButton as the integer Id of BaseData, and KeyboardButton casts it back. That
 * value indexes the keyboard state cache.
 */
using Delta.InputSystem.Buttons;

namespace Delta.InputSystem.Data
{
	public class KeyboardData : BaseData
	{
		#region Properties
		public KeyboardButton KeyboardButton
		{
			get
			{
				return (KeyboardButton)Id;
			}
		}
		#endregion Properties

		#region Constructors
		public KeyboardData(KeyboardButton id, InputState inputState)
			: base((int)id, inputState)
		{
		}
		#endregion Constructors
	}
}
