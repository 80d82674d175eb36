using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.InGame
{
	/// <summary>
	/// HUD button that drinks a potion, with the number of potions left in its corner.
	/// </summary>
	[HideFromEditor]
	public class PotionButton : BaseButton
	{
		private Label amountLabel;

		/// <summary>
		/// The number of potions shown.
		/// </summary>
		public string Amount
		{
			get
			{
				return amountLabel.Text;
			}
			set
			{
				amountLabel.Text = value;
			}
		}

		public PotionButton() : base(false)
		{
			SoundName = "";
			Size = new Size(0.078125f);
			DefaultMaterial = new Material("PotionOne");
			HoveredMaterial = null;
			PressedMaterial = null;
			DisabledMaterial = null;
			ButtonLabel.Text = "";

			amountLabel = new Label
			{
				Identifier = "PotionCount",
				HorizontalAlignment = HorizontalAlignmentType.Strech,
				VerticalAlignment = VerticalAlignmentType.Strech,
				TextHorizontalAlignment = HorizontalAlignmentType.Right,
				TextVerticalAlignment = VerticalAlignmentType.Bottom,
				HandleInput = false,
				Dynamic = true,
				FontColor = Color.White,
				Text = "",
				DefaultMaterial = null
			};
			Add(amountLabel);
		}
	}
}
