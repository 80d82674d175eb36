using Delta.InputSystem;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.ContentSystem;
using BralaVan.Dynamic.Attributes;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Enums;
using Delta.Scenes.Enums;

namespace Delta.Scenes.UserInterfaces.Designs
{
	/// <summary>
	/// Defines a design for a dropdown box, which gets used for a dropdown box.
	/// </summary>
	public class TODODropdownBoxDesign : TextControlDesign
	{
		#region Constants

		/// <summary>
		/// The name of the class, which gets used for saving and detecting problems.
		/// </summary>
		private const string SavingClassName = "UIDropdownBoxDesign";

		/// <summary>
		/// The version of the control design which is full supported. If the stored version is larger than this value the control design has to get fixed.
		/// </summary>
		private const int WorkingVersion = 1;

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the material, which gets drawn on top of the textbox to enable expanding.
		/// </summary>
		/// <value>Draws a sign on the right side of the textbox, which shows that there are more options available.</value>
		public Material2DColored Expander
        {
			get;
			set;
        }

		/// <summary>
		/// Gets or sets the hovered expander.
		/// </summary>
		/// <value>The expander material which gets drawn while hovered.</value>
		public Material2DColored ExpanderHover
        {
			get;
			set;
        }

		/// <summary>
		/// Gets or sets the material, which gets drawn on top of the textbox disable expanding because we are already expanded.
		/// </summary>
		/// <value>Draws a sign on the right side of the textbox, which shows that there are more options available.</value>
		public Material2DColored DisabledExpander
		{
			get;
			set;
		}

		#endregion

	}
}
