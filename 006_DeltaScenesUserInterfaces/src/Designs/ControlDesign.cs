using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.ContentSystem;
using Delta.Scenes.BaseUI;
using BralaVan.Dynamic.Attributes;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Enums;
using Delta.Scenes.Enums;

namespace Delta.Scenes.UserInterfaces.Designs
{
	/// <summary>
	/// Defines a look of a control.
	/// </summary>
	public class ControlDesign : UIElementDesign
	{
	}
}
