using System;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.ContentSystem;
using Delta.Scenes.UserInterfaces.Controls;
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
	/// Defines a control design with a visible text.
	/// </summary>
	public class TODOTextboxDesign : TextControlDesign
	{
		#region Methods

		/// <summary>
		/// Draws the text of the textbox.
		/// </summary>
		/// <param name="control">The label which provides the needed informations.</param>
		protected override void DrawText(Controls.Label control)
		{
			// Unlike the base design, this draws the full Text without clipping, and it checks
			// Text instead of DrawingText.
			if (String.IsNullOrEmpty(control.Text))
			{
				return;
			}

			var textbox = control as TextBox;
			// Controls that are not a TextBox get no text drawn by this design.
			if (textbox != null)
			{
				Color textColor = TextColor;
				if (textColor.A > 0)
				{
					// The disabled colour is not used here, so a disabled textbox draws in the
					// normal text colour.
					TextFont.Write(control.TextArea, control.Text, TextColor, control.Rotation, control.TextAlignment);
				}
				else
				{
					Log.Warning("The text of the control '" + control + "' won't be drawn, because the TextColor '" + TextColor + "' is invisible.");
				}
			}
		}
		#endregion
	}
}
