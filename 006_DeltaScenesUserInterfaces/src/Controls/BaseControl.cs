using Delta.InputSystem;
using Delta.Scenes.Enums;


namespace Delta.Scenes.UserInterfaces.Controls
{
	/// <summary>
	/// The base class for all user interface controls, which replaces the old 'UIElement'.
	/// </summary>
	public abstract class BaseControl : BaseUI.BaseUIElement
	{
	}
}
