using Delta.Utilities.Xml;

namespace Delta.UserInterface.Controls
{
	/// <summary>
	/// A label the user can tap to enter text. As a password box it shows one '*' per character
	/// while Text keeps what was entered.
	/// </summary>
	[global::Android.Runtime.Preserve(AllMembers = true)]
	public class TextBox : Label
	{
		/// <summary>Property name for the password flag in xml.</summary>
		private const string UsePasswordProperty = "UsePassword";

		/// <summary>
		/// Gets or sets whether the text is shown hidden behind '*' characters.
		/// </summary>
		public bool UsePassword { get; set; }

		public TextBox()
			: this(false)
		{
		}

		public TextBox(bool constructFromContent)
			: base(constructFromContent)
		{
			HandleInput = true;
			Text = "";
		}

		/// <summary>
		/// Lays the text out; a password box lays out as many '*' as the text has characters.
		/// </summary>
		protected internal override void HandleDirtyFlag()
		{
			if (!UsePassword || text == null)
			{
				base.HandleDirtyFlag();
				return;
			}

			string enteredText = text;
			text = new string('*', enteredText.Length);
			base.HandleDirtyFlag();
			text = enteredText;
		}

		/// <summary>
		/// Saves the label and the password flag.
		/// </summary>
		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml(parentNode, info);
			if (info.Mode == LoadSaveMode.InstanceMode)
			{
				node.AddAttribute(UsePasswordProperty, UsePassword.ToString());
			}
			return node;
		}

		/// <summary>
		/// Loads the label and the password flag; a layout without it gives a plain text box.
		/// </summary>
		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);
			if (info.Mode == LoadSaveMode.InstanceMode)
			{
				bool usePassword;
				UsePassword = bool.TryParse(node.GetAttribute(UsePasswordProperty, false), out usePassword) && usePassword;
			}
		}
	}
}
