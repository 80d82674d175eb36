using Delta.UserInterface.Base;
using Soulcraft.UI.Controls;

namespace Soulcraft.UI.InGame
{
	/// <summary>
	/// HUD panel for information about the running level.
	/// </summary>
	[HideFromEditor]
	public class LevelInfoView : SoulcraftPanel
	{
		public LevelInfoView() : base(false)
		{
			HandleInput = false;
		}
	}
}
