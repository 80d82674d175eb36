namespace Delta.UserInterface.Controls
{
	using Base;
	using LayoutProperties;
	using Utilities.Datatypes;
	using System.ComponentModel;

#if ANDROID
	[Android.Runtime.Preserve(AllMembers = true)]
#endif
	[global::System.ComponentModel.TypeConverter(typeof(global::System.ComponentModel.ExpandableObjectConverter))]
	[DisplayName(nameof(Panel))]
	public class Panel : BaseControl
	{
		/// <summary>Initializes a new instance of the <see cref="Panel" /> class.</summary>
		public Panel() : this(false) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="Panel" /> class.
		/// </summary>
		/// <param name="constructFromContent">Construct from content parameter is ignored.</param>
		public Panel(bool constructFromContent) : base(constructFromContent)
		{
			this.Size = new Size(0.3f, 0.5f);
		}
	}
}
