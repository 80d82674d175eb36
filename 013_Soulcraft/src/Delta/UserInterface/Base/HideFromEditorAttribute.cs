using System;

namespace Delta.UserInterface.Base
{
	/// <summary>
	/// Marks an element type that the ui editor does not offer in its element list.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class HideFromEditorAttribute : Attribute
	{
	}
}
