using Delta.InputSystem;
using Delta.Rendering.Basics.Drawing;
using Delta.Scenes.UserInterfaces.Controls;
using System;
using System.IO;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Testing;
using Delta.ContentSystem;
using Delta.Scenes.BaseUI;
using BralaVan.Dynamic.Attributes;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Enums;
using Delta.Scenes.Enums;


namespace Delta.Scenes.UserInterfaces.Designs
{
	/// <summary>
	/// Defines a control design with a visible text.
	/// </summary>
	public class TextControlDesign : ControlDesign
	{
		#region Constants

		/// <summary>
		/// The stored version of the design.
		/// </summary>
		private const int VersionNumber = 1;

		#endregion
		#region Fields

		/// <summary>
		/// The font which is used to write the text.
		/// </summary>
		private Font textFont;

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the text font of the text design.
		/// </summary>
		/// <value>The text font of the text design, which defines the font and a default draw layer.</value>
		public Font TextFont
		{
			get
			{
				if (textFont == null)
				{
					// A slider design may go without a font, so the warning is left out for it;
					// the engine default font is still cached.
					if (!(this is SliderDesign))
					{
						Log.Warning("The text font is not valid for '" + this + "' will now use the default font of the engine instead.");
					}
					textFont = Font.Default;
				}
				return textFont;
			}
			set
			{
				if (value != textFont)
				{
					textFont = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the text.
		/// </summary>
		/// <value>The text color which is used to draw the text.</value>
		public Color TextColor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the text draw layer.
		/// </summary>
		/// <value>The text draw layer.</value>
		public RenderLayer TextDrawLayer
		{
			get { return TextFont.DrawLayer; }
			// Font.GetFont is given the current font and the new layer, and the result replaces
			// TextFont, so the layer belongs to the font object.
			set { TextFont = Font.GetFont(TextFont, value); }
		}

		/// <summary>
		/// Gets or sets the text color if the control is disabled.
		/// </summary>
		/// <value>The color of the text if the control is disabled.</value>
		public Color DisabledTextColor
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the material which gets used when the control is pressed by the user.
		/// </summary>
		/// <value>The base material which gets used when pressed.</value>
		public Material2DColored Pressed
		{
			get;
			set;
		}

		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TextControlDesign"/> class.
		/// </summary>
		public TextControlDesign()
		{
			TextColor = Color.White;
		}

		#endregion
		#region Methods

		/// <summary>
		/// Draws the specified control.
		/// </summary>
		/// <param name="control">The control which provides the informations to draw.</param>
		protected internal override void DrawControl(BaseUIElement control)
		{
			switch (control.State)
			{
				case ControlState.Pressed:
					// Pressed falls back to the base drawing when no pressed material is set.
					if(Pressed != null)
					{
						DrawDesign(control, Pressed);
					}
					else
					{
						base.DrawControl(control);
					}
					break;

				case ControlState.Hovered:
					// Hover material is used only for active controls; otherwise the plain
					// background is drawn, and nothing at all if that is null.
					if (Hover != null && control.IsActive)
					{
						DrawDesign(control, Hover);
					}
					else if (Background != null)
					{
						DrawDesign(control, Background);
					}
					break;

				default:
					base.DrawControl(control);
					break;
			}

			var label = control as Controls.Label;
			if (label != null)
			{
				DrawText(label);
				return;
			}

			Log.Warning("The given control '" + control + "' is no 'Label'.");
		}

		/// <summary>
		/// Draws the text of a label.
		/// </summary>
		/// <param name="textControl">The label which provides the needed informations.</param>
		protected virtual void DrawText(Controls.Label textControl)
		{
			// Draws DrawingText, the clipped form, not the full Text.
			if (String.IsNullOrEmpty(textControl.DrawingText))
			{
				return;
			}

			var textColor = textControl.State == ControlState.Disabled ? DisabledTextColor : TextColor;
			// A colour with zero alpha is skipped and logged instead of drawing invisible text.
			if (textColor.A > 0)
			{
				TextFont.Write(textControl.TextArea, textControl.DrawingText, textColor, textControl.Rotation, textControl.TextAlignment);
			}
			else
			{
				Log.Warning("The text of the control '" + textControl + "' won't be drawn, because the TextColor '" + textColor + "' is invisible.");
			}
		}

		/// <summary>
		/// Saves all relevant data.
		/// </summary>
		/// <param name="dataWriter">The data in this writter will automatically be saved on the drive.</param>
		protected override void SaveData(BinaryWriter dataWriter)
		{
			base.SaveData(dataWriter);

			dataWriter.Write(VersionNumber);
			// Only a font assigned to this design is saved, not the default that the getter falls
			// back to.
			var hasTextFont = (textFont != null);
			dataWriter.Write(hasTextFont);
			if (hasTextFont)
			{
				dataWriter.Write(textFont.Name);
			}
			TextColor.Save(dataWriter);

			DisabledTextColor.Save(dataWriter);
			var hasPressedMaterial = (Pressed != null);
			dataWriter.Write(hasPressedMaterial);
			if (hasPressedMaterial)
			{
				SaveMaterial(dataWriter, Pressed);
			}
		}

		/// <summary>
		/// Loads all relevant data.
		/// </summary>
		/// <param name="dataReader">All relevant data will be in this reader.</param>
		protected override void LoadData(BinaryReader dataReader)
		{
			base.LoadData(dataReader);

			var version = dataReader.ReadInt32();
			switch (version)
			{
				case VersionNumber:
					if (dataReader.ReadBoolean())
					{
						var textFontString = dataReader.ReadString();
						var fontParams = StringHelper.SplitAndTrim(textFontString, "_");
						// The name must split on '_' into exactly four parts; only name, size and
						// style are used.
						if (fontParams.Length == 4)
						{
							textFont = new Font(fontParams[0], Convert.ToInt32(fontParams[1]), EnumHelper.ToEnum<FontStyle>(fontParams[2]));
						}
						else
						{
							Log.Warning("Couldn't restore the saved font.");
							// An unreadable font name leaves the font unset so the getter later
							// uses the default.
							textFont = null;
						}
					}
					TextColor = new Color(dataReader);

					DisabledTextColor = new Color(dataReader);
					if (dataReader.ReadBoolean())
					{
						Pressed = LoadMaterial(dataReader);
					}
					else
					{
						// Pressed is cleared explicitly so loading into a reused design cannot
						// keep an old material.
						Pressed = null;
					}

					break;

				default:
					Log.WarnInvalidVersion(GetType().Name, version, VersionNumber);
					break;
			}
		}

		#endregion

		#region Tests

		/// <summary>
		/// Defines tests for the <see cref="TextControlDesign"/>.
		/// </summary>
		private class Tests
		{
			#region Methods

			/// <summary>
			/// Defines a test for loading and saving a design.
			/// </summary>
			public void SaveAndLoad()
			{
				var design = new TextControlDesign();
				design.Background = UITheme.GetUIMaterial("ButtonBackground");
				design.DisabledBackground = UITheme.GetUIMaterial("ButtonBackground", Color.Grey);
				design.Hover = UITheme.GetUIMaterial("ButtonHover", Color.Yellow);
				design.Pressed = UITheme.GetUIMaterial("ButtonPressed", Color.Yellow);
				design.TextFont = Font.Default;
				design.TextColor = Color.Blue;
				design.DisabledTextColor = Color.DarkBlue;

				byte[] designData = design.Save();
				var load = new TextControlDesign();
				load.Load(designData);

				Assert.Equal(load.Background.Name, design.Background.Name);
				Assert.Equal(load.Background.DrawLayer, design.Background.DrawLayer);
				Assert.Equal(load.Background.BlendColor, design.Background.BlendColor);

				Assert.Equal(load.DisabledBackground.Name, design.DisabledBackground.Name);
				Assert.Equal(load.DisabledBackground.DrawLayer, design.DisabledBackground.DrawLayer);
				Assert.Equal(load.DisabledBackground.BlendColor, design.DisabledBackground.BlendColor);

				Assert.Equal(load.Hover.Name, design.Hover.Name);
				Assert.Equal(load.Hover.DrawLayer, design.Hover.DrawLayer);
				Assert.Equal(load.Hover.BlendColor, design.Hover.BlendColor);

				Assert.Equal(load.Pressed.Name, design.Pressed.Name);
				Assert.Equal(load.Pressed.DrawLayer, design.Pressed.DrawLayer);
				// This compares the loaded Pressed colour with the Hover colour; both are set to
				// yellow above.
				Assert.Equal(load.Pressed.BlendColor, design.Hover.BlendColor);

				Assert.Equal(load.TextFont.Name, design.TextFont.Name);
				Assert.Equal(load.TextFont.LineHeight, design.TextFont.LineHeight);
				Assert.Equal(load.TextColor, design.TextColor);

				Assert.Equal(load.DisabledTextColor, design.DisabledTextColor);
			}
			#endregion
		}
		#endregion
	}
}
