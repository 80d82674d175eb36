using Delta.Rendering.Basics.Materials;
using Delta.Scenes.BaseUI;

namespace Delta.Scenes.UserInterfaces.Designs
{
	/// <summary>
	/// Defines the look of a checkbox: its label, the box outline and the check mark.
	/// </summary>
	public class CheckboxDesign : TextControlDesign
	{
		/// <summary>
		/// Gets or sets the material of the box.
		/// </summary>
		public Material2DColored CheckedOutline { get; set; }

		/// <summary>
		/// Gets or sets the material of the check mark, drawn over the box while checked.
		/// </summary>
		public Material2DColored Checked { get; set; }

		protected internal override void DrawControl(BaseUIElement control)
		{
			base.DrawControl(control);

			var checkbox = control as Controls.Checkbox;
			if (checkbox == null)
			{
				return;
			}

			if (CheckedOutline != null)
			{
				CheckedOutline.Draw(checkbox.OutlineDrawingRect, checkbox.Rotation);
			}
			if (checkbox.IsChecked && Checked != null)
			{
				Checked.Draw(checkbox.OutlineDrawingRect, checkbox.Rotation);
			}
		}
	}
}
