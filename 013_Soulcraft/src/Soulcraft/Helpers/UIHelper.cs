/*
 * Finds the next or previous button in a bar that is visible and enabled, and also highlighted
 * while highlighting is active. It scans from a start index and wraps around once.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Soulcraft.UI;
using Soulcraft.UI.Buttons;

namespace Soulcraft.Helpers
{
	public class UIHelper
	{
		/// <summary>
		/// With 4 buttons, start 2 and only button 0 available, buttons 2 and 3 fail, the scan
		/// wraps and returns 0; if no button is available, it returns the last index.
		/// </summary>
		public static int GetNextAvailableButton(List<ActionButton> buttonBar, int startIndex = 0)
		{
			//can only be within the button range
			var index = System.Math.Min(startIndex, buttonBar.Count - 1);
			var hasLooped = false;

			while (index < buttonBar.Count)
			{
				if (IsButtonAvailable(buttonBar[index]))
				{
					return index;
				}

				index++;

				if (index == buttonBar.Count)
				{
					if (!hasLooped)
					{
						hasLooped = true;
						index = 0;
					}
					else
					{
						index = buttonBar.Count - 1;
						break;
					}
				}
			}

			return index;
		}

		public static int GetPreviousAvailableButton(List<ActionButton> buttonBar, int startIndex = 0)
		{
			//can only be within the button range
			var index = System.Math.Max(0, startIndex % buttonBar.Count);
			var hasLooped = false;

			while (index > -1)
			{
				if (IsButtonAvailable(buttonBar[index]))
				{
					return index;
				}

				index--;

				if (index == -1)
				{
					if (!hasLooped)
					{
						hasLooped = true;
						index = buttonBar.Count - 1;
					}
					else
					{
						// When nothing is available it falls back to the unmodified start index,
						// floored at 0.
						index = System.Math.Max(startIndex, 0);
						break;
					}
				}
			}

			return index;
		}

		private static bool IsButtonAvailable(ActionButton button)
		{
			var isAvailable = true;

			if (button != null)
			{
				isAvailable = button.Visible;
				isAvailable &= button.Enable;

				isAvailable &= BaseElement.HighlightElements == null || BaseElement.HighlightElements.Contains(button);
			}
			else
			{
				isAvailable = false;
			}

			return isAvailable;
		}
	}
}
