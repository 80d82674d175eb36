/*
 * Frames the screen with four edge panels, each taking its own material, and fades them together
 * through a shared blend color. Setting BorderAlpha only marks a change. The next UpdateControl
 * writes the alpha into that color and hands it to all four panel materials. The whole panel
 * ignores input, so it does not block clicks on the game beneath it.
 */
using Delta.Utilities.Datatypes;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Base;
using Delta.UserInterface.Materials;
using Soulcraft.UI.Controls;

namespace Soulcraft.UI.InGame
{
	[HideFromEditor]
	public class ScreenBorderPanel : SoulcraftPanel
	{
		private float borderAlpha = 0f;
		/// <summary>
		/// Reachable both as this field and through BorderBlendColor. Its alpha is overwritten by
		/// borderAlpha whenever a change is applied, so callers control only the RGB part. A new
		/// color appears only at the next BorderAlpha change, because setting it does not mark one.
		/// </summary>
		public Color borderBlendColor;

		private bool alphaChanged = false;

		private SoulcraftPanel borderLeft;
		private SoulcraftPanel borderTop;
		private SoulcraftPanel borderRight;
		private SoulcraftPanel borderBottom;

		public float BorderAlpha
		{
			get
			{
				return borderAlpha;
			}
			set
			{
				// Assigning the same alpha again marks no change and triggers no update of the
				// four materials.
				if (borderAlpha != value)
				{
					borderAlpha = value;
					alphaChanged = true;
				}
			}
		}

		public Color BorderBlendColor
		{
			get
			{
				return borderBlendColor;
			}
			set
			{
				borderBlendColor = value;
			}
		}

		public ScreenBorderPanel(string leftMaterialName, string topMaterialName, string rightMaterialName, string bottomMaterialName) : base(false)
		{
			// The side panels are 97.65625/1000 wide and stretch vertically; the top and bottom
			// panels stretch horizontally. Each material keeps its aspect ratio from the origin.
			borderLeft = new SoulcraftPanel()
			{
				Identifier = "LeftPanel",
				DefaultMaterial = new Material(leftMaterialName),
				Size = new Size(97.65625f / 1000f, 500f / 1000f),
				HorizontalAlignment = HorizontalAlignmentType.Left,
				VerticalAlignment = VerticalAlignmentType.Strech,
				Dynamic = true,
				IgnoreInput = true,
				HandleInput = false
			};
			borderLeft.DefaultMaterial.KeepAspectRatio = KeepAspectRatioType.Origin;
			Add(borderLeft);

			borderTop = new SoulcraftPanel()
			{
				Identifier = "TopPanel",
				DefaultMaterial = new Material(topMaterialName),
				Size = new Size(500f / 1000f, 97.65625f / 1000f),
				HorizontalAlignment = HorizontalAlignmentType.Strech,
				VerticalAlignment = VerticalAlignmentType.Top,
				Dynamic = true,
				IgnoreInput = true,
				HandleInput = false
			};
			borderTop.DefaultMaterial.KeepAspectRatio = KeepAspectRatioType.Origin;
			Add(borderTop);

			borderRight = new SoulcraftPanel()
			{
				Identifier = "RightPanel",
				DefaultMaterial = new Material(rightMaterialName),
				Size = new Size(97.65625f / 1000f, 500f / 1000f),
				HorizontalAlignment = HorizontalAlignmentType.Right,
				VerticalAlignment = VerticalAlignmentType.Strech,
				Dynamic = true,
				IgnoreInput = true,
				HandleInput = false
			};
			borderRight.DefaultMaterial.KeepAspectRatio = KeepAspectRatioType.Origin;
			Add(borderRight);

			borderBottom = new SoulcraftPanel()
			{
				Identifier = "BottomPanel",
				DefaultMaterial = new Material(bottomMaterialName),
				Size = new Size(500f / 1000f, 97.65625f / 1000f),
				HorizontalAlignment = HorizontalAlignmentType.Strech,
				VerticalAlignment = VerticalAlignmentType.Bottom,
				Dynamic = true,
				IgnoreInput = true,
				HandleInput = false
			};
			borderBottom.DefaultMaterial.KeepAspectRatio = KeepAspectRatioType.Origin;
			Add(borderBottom);

			// Forces the first UpdateControl to apply the starting alpha of 0, so the borders
			// begin fully transparent.
			alphaChanged = true;
			IgnoreInput = true;
			HandleInput = false;
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();
			if (alphaChanged)
			{
				borderBlendColor.A = borderAlpha;

				borderLeft.DefaultMaterial.BlendColor = borderBlendColor;
				borderTop.DefaultMaterial.BlendColor = borderBlendColor;
				borderRight.DefaultMaterial.BlendColor = borderBlendColor;
				borderBottom.DefaultMaterial.BlendColor = borderBlendColor;
				alphaChanged = false;
			}
		}
	}
}
