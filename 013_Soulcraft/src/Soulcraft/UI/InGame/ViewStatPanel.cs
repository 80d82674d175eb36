using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.UI.Controls;

namespace Soulcraft.UI.InGame
{
	/// <summary>
	/// HUD panel that shows one value, such as the souls of the level, with an icon to its left.
	/// </summary>
	[HideFromEditor]
	public class ViewStatPanel : SoulcraftPanel
	{
		private SoulcraftLabel statLabel;

		public string StatText
		{
			get
			{
				return statLabel.Text;
			}
			set
			{
				statLabel.Text = value;
			}
		}

		public Color StatTextColor
		{
			get
			{
				return statLabel.FontColor;
			}
			set
			{
				statLabel.FontColor = value;
			}
		}

		/// <summary>
		/// Icon drawn at the left edge, vertically centred; null draws none.
		/// </summary>
		public Material StatIconMaterial { get; set; }

		public Size StatIconSize
		{
			get
			{
				return statIconSize;
			}
			set
			{
				statIconSize = value;
				statLabel.Margin = new Margin(value.Width, 0f, 0f, 0f);
			}
		}
		private Size statIconSize;

		public ViewStatPanel() : base(false)
		{
			HandleInput = false;
			statLabel = new SoulcraftLabel
			{
				Identifier = "StatLabel",
				HorizontalAlignment = HorizontalAlignmentType.Strech,
				VerticalAlignment = VerticalAlignmentType.Strech,
				TextHorizontalAlignment = HorizontalAlignmentType.Left,
				TextVerticalAlignment = VerticalAlignmentType.Center,
				HandleInput = false,
				Dynamic = true,
				Text = "",
				FontColor = Color.White,
				DefaultMaterial = null
			};
			Add(statLabel);
			StatIconSize = Size.Zero;
		}

		protected override void DrawControl()
		{
			base.DrawControl();

			if (StatIconMaterial != null)
			{
				StatIconMaterial.Draw(new Rectangle(DrawArea.Left, DrawArea.Center.Y - statIconSize.HeightHalf,
					statIconSize.Width, statIconSize.Height), ClipArea);
			}
		}
	}
}
