using Delta.InputSystem;
using Delta.Scenes.BaseUI;

namespace Delta.Scenes.UserInterfaces.Controls
{
	/// <summary>
	/// A checkbox that belongs to a group: checking it unchecks the other radio buttons of its
	/// scene that share the same group object.
	/// </summary>
	public class TODORadioButton : Checkbox
	{
		/// <summary>
		/// Gets or sets the object that ties the radio buttons of one group together.
		/// </summary>
		public object GroupObject { get; set; }

		/// <summary>
		/// Gets called when the button gets clicked: checks it and unchecks the rest of its group.
		/// </summary>
		protected override void OnClicked(Command inputEvent)
		{
			if (inputEvent.IsHandled)
			{
				return;
			}

			IsChecked = true;
			inputEvent.IsHandled = true;

			var scene = Scene as UIScene;
			if (scene == null)
			{
				return;
			}

			foreach (TODORadioButton radioButton in scene.GetRadioButtons(GroupObject))
			{
				if (radioButton != this)
				{
					radioButton.IsChecked = false;
				}
			}
		}
	}
}
