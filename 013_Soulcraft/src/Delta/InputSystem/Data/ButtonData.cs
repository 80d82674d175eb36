/*
 * A BaseData with a plain integer id, which GenericDevice uses for its numbered button slots.
 */
namespace Delta.InputSystem.Data
{
	public class ButtonData : BaseData
	{
		#region Constructors
		public ButtonData(int id, InputState inputState)
			: base(id, inputState)
		{
		}
		#endregion Constructors
	}
}
