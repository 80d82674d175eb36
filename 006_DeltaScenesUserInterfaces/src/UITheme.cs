using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;

namespace Delta.Scenes.UserInterfaces
{
	/// <summary>
	/// The designs controls use when they are given none of their own.
	/// </summary>
	public class UITheme
	{
		private static UITheme current;

		/// <summary>
		/// Gets the theme in use, created with the default designs on first use.
		/// </summary>
		public static UITheme Current
		{
			get
			{
				if (current == null)
				{
					current = new UITheme();
				}
				return current;
			}
		}

		public UIElementDesign PanelDesign { get; set; }
		public TextControlDesign LabelDesign { get; set; }
		public TextControlDesign ButtonDesign { get; set; }
		public CheckboxDesign CheckboxDesign { get; set; }
		public SliderDesign SliderDesign { get; set; }
		public TextControlDesign TextBoxDesign { get; set; }

		public UITheme()
		{
			PanelDesign = new UIElementDesign();
			LabelDesign = new TextControlDesign();
			ButtonDesign = new TextControlDesign
			{
				Background = GetUIMaterial("ButtonBackground"),
				DisabledBackground = GetUIMaterial("ButtonBackground", Color.Grey),
				Hover = GetUIMaterial("ButtonHover"),
				Pressed = GetUIMaterial("ButtonPressed")
			};
			CheckboxDesign = new CheckboxDesign
			{
				CheckedOutline = GetUIMaterial("CheckboxOutline"),
				Checked = GetUIMaterial("CheckboxChecked")
			};
			SliderDesign = new SliderDesign
			{
				Trackerbar = GetUIMaterial("SliderTrackerbar"),
				Tracker = GetUIMaterial("SliderTracker"),
				Hover = GetUIMaterial("SliderTrackerHover"),
				Pressed = GetUIMaterial("SliderTrackerPressed")
			};
			TextBoxDesign = new TODOTextboxDesign
			{
				Background = GetUIMaterial("TextBoxBackground"),
				TextColor = Color.Black
			};
		}

		/// <summary>
		/// Creates a material drawn in the user interface layer.
		/// </summary>
		public static Material2DColored GetUIMaterial(string materialName)
		{
			return new Material2DColored(materialName)
			{
				DrawLayer = RenderLayer.UI
			};
		}

		/// <summary>
		/// Creates a material drawn in the user interface layer, tinted with the blend color.
		/// </summary>
		public static Material2DColored GetUIMaterial(string materialName, Color blendColor)
		{
			Material2DColored material = GetUIMaterial(materialName);
			material.BlendColor = blendColor;
			return material;
		}
	}
}
