using System.IO;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Testing;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Basics.Fonts;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Designs;


namespace Delta.Scenes.UserInterfaces.Controls
{
	/// <summary>
	/// The TextControl holds standard text, semanticaly same as a label.
	/// </summary>
	public class Label : BaseControl
	{
		#region Constants

		/// <summary>
		/// The stored version of the text control.
		/// </summary>
		private const int VersionNumber = 1;

		#endregion
		#region Properties

		/// <summary>
		/// Gets a string which says which design is wished.
		/// </summary>
		/// <value>The wrong design message.</value>
		protected string WrongDesignMessage
		{
			get
			{
				string className = StringHelper.GetClassName(GetType()) + "Design";
				return "The set design '" + Design + "' has to be at least a '" + className + "' or a derived design.";
			}
		}

		/// <summary>
		/// Gets or sets the text of the control.
		/// </summary>
		/// <value>The text control content.</value>
		[Editable]
		public virtual string Text
		{
			get { return text; }
			set
			{
				// Setting the same text again neither re-clips nor raises TextChanged.
				if (value == text)
				{
					return;
				}

				text = value;
				// DrawingText always starts from the full text and is only shortened below, so
				// turning clipping off takes effect on the next text change.
				DrawingText = text;

				if (TextClipping)
				{
					// Drops one leading character at a time until the font width fits, so the end
					// of the text stays visible. The width check stops the loop when the area has
					// no width yet, which would otherwise empty the string.
					while ((TextFont.TextWidth(DrawingText) > TextArea.Width) && (TextArea.Width > 0))
					{
						DrawingText = DrawingText.Remove(0, 1);
					}
				}

				if (TextChanged != null)
				{
					TextChanged();
				}
			}
		}

		/// <summary>
		/// Gets the text which should be drawn on the screen.
		/// </summary>
		/// <value>The text which should be drawn on the screen.</value>
		public string DrawingText
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text can be clipped at the 
		/// beginning if its width exceeds the available width available to the text control.
		/// The clipping happens after setting the text and is removed if the text clips.
		/// This behavior shouldn't be used too much
		/// </summary>
		/// <value><c>true</c> if [IsClipped]; otherwise, <c>false</c>.</value>
		public bool TextClipping
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the text control lines.
		/// </summary>
		/// <value>The text control lines.</value>
		public virtual string[] TextLines
		{
			// Splits on the two-character sequence backslash plus 'n', not on a newline character,
			// so it matches what the setter joins with.
			get { return (Text ?? "").Split(new[] { "\\n" }, System.StringSplitOptions.None); }
			set
			{
				// The separator is only placed between lines, so reading TextLines back yields
				// the same lines. Every += runs the Text setter and
				// raises TextChanged once per line plus once for the reset.
				Text = "";
				for (int i = 0; i < value.Length; i++)
				{
					Text += (i > 0 ? "\\n" : "") + value[i];
				}
			}
		}

		/// <summary>
		/// Gets or sets the padding of the control from the top border.
		/// </summary>
		/// <value>The padding from the top border.</value>
		[Editable]
		public float PaddingTop
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the padding of the control from the left border.
		/// </summary>
		/// <value>The padding from the left border.</value>
		[Editable]
		public float PaddingLeft
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the padding of the control from the right border.
		/// </summary>
		/// <value>The padding from the right border.</value>
		[Editable]
		public float PaddingRight
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the padding of the control from the bottom border.
		/// </summary>
		/// <value>The padding from the bottom border.</value>
		[Editable]
		public float PaddingBottom
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the text alignment.
		/// </summary>
		/// <value>The text alignment.</value>
		[Editable]
		public TextAlignmentType TextAlignment
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is text clipped.
		/// </summary>
		/// <value><c>true</c> if this instance is text clipped; otherwise, <c>false</c>.</value>
		[Editable]
		public virtual bool IsTextClipped
		{
			get;
			set;
		}

		/// <summary>
		/// Gets called if the the text changed event gets raised.
		/// </summary>
		public event RunDelegate TextChanged;

		/// <summary>
		/// Gets the fallback design, which gets used if there was no design specified.
		/// </summary>
		/// <value>The fallback design which gets used, if the user doesn't specify a design.</value>
		protected override UIElementDesign FallbackDesign
		{
			get { return UITheme.Current.LabelDesign; }
		}

		/// <summary>
		/// Gets the font which is used to write the text.
		/// </summary>
		/// <value>The font of the current design, or of the fallback design if none is set.</value>
		protected internal Font TextFont
		{
			get
			{
				if (labelDesign == null)
				{
					// Without a usable design set, the theme's fallback design is cached here; the
					// cast throws if the fallback is not a TextControlDesign.
					labelDesign = (TextControlDesign)FallbackDesign;
				}
				return labelDesign.TextFont;
			}
		}

		/// <summary>
		/// Gets the text area, in which the drawing of the text can occur.
		/// </summary>
		/// <value>The text area in which the text gets aligned and written.</value>
		protected internal virtual Rectangle TextArea
		{
			get { return cachedTextArea; }
		}

		#endregion
		#region Fields

		/// <summary>
		/// The actual visible text.
		/// </summary>
		private string text;

		/// <summary>
		/// The design which gets cached.
		/// </summary>
		private TextControlDesign labelDesign;

		/// <summary>
		/// The actual size of the text.
		/// </summary>
		protected Size textSize;

		/// <summary>
		/// The cached text area.
		/// </summary>
		private Rectangle cachedTextArea;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Label"/> class.
		/// </summary>
		public Label()
		{
			TextAlignment = TextAlignmentType.Center;
			TextClipping = false;
		}

		#endregion
		#region Methods

		/// <summary>
		/// Called when the design changed.
		/// </summary>
		/// <param name="newDesign">The new design.</param>
		protected override void OnDesignChanged(UIElementDesign newDesign)
		{
			if (newDesign == null)
			{
				return;
			}

			// A design that is not a TextControlDesign leaves labelDesign null, so TextFont falls
			// back to the theme design on its next use.
			labelDesign = newDesign as TextControlDesign;
		}

		/// <summary>
		/// Updates this instance.
		/// </summary>
		protected internal override void Update()
		{
			base.Update();

			// TextArea returns this cached value, so it lags one Update behind any change to
			// padding, alignment or drawing area.
			cachedTextArea = UpdateTextArea();
		}

		/// <summary>
		/// Gets called when the control of the text area changed.
		/// </summary>
		/// <returns>The new text area of the text control.</returns>
		protected virtual Rectangle UpdateTextArea()
		{
			textSize = DrawingArea.Size;

			switch (TextAlignment)
			{
				case TextAlignmentType.Left:
					// Left alignment anchors at the padded top-left corner; e.g. a 200x40 area
					// with 10 left and 10 right padding gives a 180 wide text area.
					return new Rectangle(DrawingArea.TopLeft + new Point(PaddingLeft, PaddingTop), textSize - new Size(PaddingLeft + PaddingRight, PaddingTop + PaddingBottom));
			}
			// Every other alignment centers a box shrunk by twice each padding; the same 200x40
			// area with 10 left and 10 right padding becomes 160 wide.
			return Rectangle.FromCenter(DrawingArea.Center, textSize - new Size(2.0f * PaddingLeft + 2.0f * PaddingRight, 2.0f * PaddingTop + 2.0f * PaddingBottom));
		}

		/// <summary>
		/// Saves all relevant data.
		/// </summary>
		/// <param name="dataWriter">The data in this writter will automatically be saved on the drive.</param>
		protected override void SaveData(BinaryWriter dataWriter)
		{
			base.SaveData(dataWriter);

			// The version follows the base data, so LoadData must read the base part first to stay
			// aligned.
			dataWriter.Write(VersionNumber);
			// A null text is written as an empty string, so it loads back as "" rather than null.
			dataWriter.Write(Text != null ? Text : "");
			dataWriter.Write((byte)TextAlignment);
			dataWriter.Write(IsTextClipped);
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
					Text = dataReader.ReadString();
					TextAlignment = (TextAlignmentType)dataReader.ReadByte();
					IsTextClipped = dataReader.ReadBoolean();

					break;

				default:
					// On an unknown version nothing further is read, leaving the reader positioned
					// before this control's fields.
					Log.WarnInvalidVersion(GetType().Name, version, VersionNumber);
					break;
			}
		}

		/// <summary>
		/// Draws the debug information.
		/// </summary>
		protected override void DrawDebugInfo()
		{
			base.DrawDebugInfo();
			Rect.DrawOutline(TextArea, Color.Green, Rotation);
		}

		/// <summary>
		/// Gets a short control information.
		/// </summary>
		/// <returns>A short control information.</returns>
		protected override string ShortControlInfo()
		{
			return base.ShortControlInfo() + ", Text=" + Text;
		}

		#endregion

		#region Tests

		/// <summary>
		/// Defines tests for the <see cref="Label"/>.
		/// </summary>
		private class Tests
		{
			#region Methods

			/// <summary>
			/// Defines a test for the clone method.
			/// </summary>
			public static void Clone()
			{
				Label origninal, clone;
				origninal = new Label();
				origninal.Name = "testButton";
				origninal.Text = "testing";

				try
				{
					clone = origninal.Clone<Label>();
					Assert.NotEqual(origninal, clone);
					Assert.NotEqual(origninal.Children, clone.Children);
					Assert.Equal(origninal.Name, clone.Name);
					Assert.Equal(origninal.Text, clone.Text);
				}
				finally
				{
					if (origninal != null)
					{
						origninal.Dispose();
					}
				}
			}

			#endregion
		}

		#endregion
	}
}
