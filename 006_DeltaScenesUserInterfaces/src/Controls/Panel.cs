using System.Collections.Generic;
using Delta.Scenes.BaseUI;

namespace Delta.Scenes.UserInterfaces.Controls
{
	/// <summary>
	/// A control that groups other controls.
	/// </summary>
	public class Panel : BaseControl
	{
		/// <summary>
		/// Gets the fallback design, which gets used if there was no design specified.
		/// </summary>
		protected override UIElementDesign FallbackDesign
		{
			get { return UITheme.Current.PanelDesign; }
		}

		/// <summary>
		/// Gets all children of the given type, searching the whole tree below this panel.
		/// </summary>
		public List<T> GetChildrenOfType<T>() where T : BaseUIElement
		{
			var found = new List<T>();
			foreach (BaseUIElement child in Children)
			{
				var typedChild = child as T;
				if (typedChild != null)
				{
					found.Add(typedChild);
				}

				var childPanel = child as Panel;
				if (childPanel != null)
				{
					found.AddRange(childPanel.GetChildrenOfType<T>());
				}
			}
			return found;
		}
	}
}
