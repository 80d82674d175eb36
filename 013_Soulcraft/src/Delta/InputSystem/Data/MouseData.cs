/*
 * Keeps a MouseButton as BaseData's integer Id, and Button casts it back. That value indexes the
 * mouse state cache.
 */
using Delta.InputSystem.Buttons;

namespace Delta.InputSystem.Data
{
	public class MouseData : BaseData
	{
		#region Properties
		public MouseButton Button
		{
			get
			{
				return (MouseButton)Id;
			}
		}
		#endregion Properties

		#region Constructors
		public MouseData(MouseButton button, InputState state)
			: base((int)button, state)
		{
		}
		#endregion Constructors
	}
}
