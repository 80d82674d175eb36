using Delta.UserInterface.Base;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.InGame
{
	/// <summary>
	/// The button in the corner of the game screen that pauses the game.
	/// </summary>
	[HideFromEditor]
	public class PauseButton : BaseButton
	{
		public PauseButton() : base(false)
		{
			Size = new Size(0.0625f);
			DefaultMaterial = new Material("IngamePause");
			HoveredMaterial = null;
			PressedMaterial = null;
			DisabledMaterial = null;
			ButtonLabel.Text = "";
		}
	}
}
