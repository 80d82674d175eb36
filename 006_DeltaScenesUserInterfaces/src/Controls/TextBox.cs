namespace Delta.Scenes.UserInterfaces.Controls
{
	/// <summary>
	/// A button that holds text the user can change. As a password box it shows one '*' per
	/// character and keeps the typed text in PasswordText.
	/// </summary>
	public class TextBox : Button
	{
		private bool isPasswordText;

		/// <summary>
		/// Gets or sets whether the text is hidden behind '*' characters.
		/// </summary>
		public bool IsPasswordText
		{
			get { return isPasswordText; }
			set
			{
				if (isPasswordText != value)
				{
					string plainText = isPasswordText ? PasswordText : base.Text;
					isPasswordText = value;
					Text = plainText;
				}
			}
		}

		/// <summary>
		/// Gets the text as typed, also while it is shown hidden.
		/// </summary>
		public string PasswordText { get; private set; }

		/// <summary>
		/// Gets or sets the text; a password box shows it as '*' characters.
		/// </summary>
		public override string Text
		{
			get { return base.Text; }
			set
			{
				PasswordText = value;
				base.Text = isPasswordText && value != null ? new string('*', value.Length) : value;
			}
		}

		/// <summary>
		/// Gets the fallback design, which gets used if there was no design specified.
		/// </summary>
		protected override BaseUI.UIElementDesign FallbackDesign
		{
			get { return UITheme.Current.TextBoxDesign; }
		}
	}
}
