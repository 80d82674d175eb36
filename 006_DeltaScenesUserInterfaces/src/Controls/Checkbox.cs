using System.IO;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.InputSystem;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.Scenes.BaseUI;

namespace Delta.Scenes.UserInterfaces.Controls
{
	/// <summary>
	/// A checkbox has an outline, a label and a value if it is checked or not.
	/// The state can be changed on click, by using the tab key and executing or the state can be changed from the code.
	/// </summary>
	public class Checkbox : Button
	{
		#region Constants

		/// <summary>
		/// The stored version of the check box.
		/// </summary>
		private const int VersionNumber = 1;

		#endregion
		#region Properties

		/// <summary>
		/// Gets the size of the checkbox user interface element.
		/// </summary>
		/// <value>The size of the checkbox user interface element.</value>
		public override Size Size
		{
			get
			{
				// The reported width adds a square outline as wide as the height; e.g. a base of
				// 100x20 reports 120x20.
				return new Size(OutlineSize.Width + base.Size.Width, OutlineSize.Height);
			}
			set
			{
				// The setter subtracts the height as the outline width, so getting Size right
				// after setting it returns the value that was set.
				base.Size = new Size(value.Width - value.Height, value.Height);
			}
		}

		/// <summary>
		/// Returns wether the checkbox is checked or not.
		/// </summary>
		public virtual bool IsChecked
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the fallback design, which gets used if there was no design specified.
		/// </summary>
		/// <value>The fallback design which gets used, if the user doesn't specify a design.</value>
		protected override UIElementDesign FallbackDesign
		{
			get { return UITheme.Current.CheckboxDesign; }
		}

		/// <summary>
		/// Gets or sets the text area, in which the drawing of the text can occur (this area might be smaller than the area given in the <see cref="RenderingArea"/>).
		/// </summary>
		/// <value>The text area in which the text is vertically and horizontally aligned and then written.</value>
		protected internal override Rectangle TextArea
		{
			get
			{
				// The text area is shifted right past the square outline so text never overlaps
				// the box.
				return base.TextArea.Move(new Point(OutlineSize.Width, 0));
			}
		}

		/// <summary>
		/// Gets the outline draw size.
		/// </summary>
		/// <value>The size of the outline draw.</value>
		protected internal Size OutlineSize
		{
			get
			{
				// The outline is a square sized from the base height.
				return new Size(base.Size.Height, base.Size.Height);
			}
		}

		/// <summary>
		/// Gets the outline drawing rectangle.
		/// </summary>
		/// <value>The drawing rectangle in which the outline lays.</value>
		protected internal Rectangle OutlineDrawingRect
		{
			get
			{
				return new Rectangle(DrawingArea.TopLeft, OutlineSize);
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Checkbox"/> class.
		/// </summary>
		public Checkbox()
		{
			IsChecked = false;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets called when the button gets clicked.
		/// </summary>
		protected override void OnClicked(Command inputEvent)
		{
			if (inputEvent.IsHandled)
			{
				return;
			}

			// Toggles only when nothing has handled the event yet, and then marks it handled so
			// Button's Clicked event is skipped for this click.
			IsChecked = !IsChecked;
			inputEvent.IsHandled = true;
		}

		/// <summary>
		/// Gets a short control information.
		/// </summary>
		/// <returns>A short control information.</returns>
		protected override string ShortControlInfo()
		{
			return base.ShortControlInfo() + ", IsChecked='" + IsChecked + "'";
		}

		/// <summary>
		/// Saves the data to a specified file.
		/// </summary>
		/// <param name="dataWriter">The data writer to save the data.</param>
		protected override void SaveData(BinaryWriter dataWriter)
		{
			base.SaveData(dataWriter);

			// The Checkbox version is written after the complete Label data.
			dataWriter.Write(VersionNumber);
			dataWriter.Write(IsChecked);
		}

		/// <summary>
		/// Loads the data from a specified file.
		/// </summary>
		/// <param name="dataReader">The data from a file.</param>
		protected override void LoadData(BinaryReader dataReader)
		{
			base.LoadData(dataReader);

			var version = dataReader.ReadInt32();
			switch (version)
			{
				case VersionNumber:
					IsChecked = dataReader.ReadBoolean(); 

					break;
				default:
					Log.WarnInvalidVersion(GetType().Name, version, VersionNumber);
					break;
			}
		}

		#endregion
	}
}
