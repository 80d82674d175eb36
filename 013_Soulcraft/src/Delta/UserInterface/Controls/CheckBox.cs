namespace Delta.UserInterface.Controls
{
	using Base;
	using LayoutProperties;
	using Utilities.Xml;
	using Utilities.Datatypes;
	using Utilities.Helpers.Preloading;
	using System.Collections.Generic;
	using System.ComponentModel;
	using Materials;

#if ANDROID
	[Android.Runtime.Preserve(AllMembers = true)]
#endif
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DisplayName(nameof(CheckBox))]
	public class CheckBox : StackPanel
	{
		/// <summary>
		/// Default height and width of a CheckBox. Values are in percentage respect to screen. Default: (20%, 3%).
		/// </summary>
		public static readonly Size DefaultCheckboxControlSize = new Size(0.2f, 0.03f);
		/// <summary>
		/// Default height and width in percentage respect to screen of the button that acts as visual refernce to the check state. Default: (2%, 2%).
		/// </summary>
		public static readonly Size DefaultCheckerSize = new Size(0.02f, 0.02f);

		/// <summary>Xml material name property for checkbox background material.</summary>
		private const string CheckBoxBackgroundMaterialProperty = "CheckboxOffMaterial";
		/// <summary>Xml material name property for checkbox check material.</summary>
		private const string CheckBoxCheckedMaterialProperty = "CheckboxOnMaterial";
		/// <summary>Xml paramter name for IsChecked.</summary>
		private const string CheckBoxStateProperty = "CheckBoxState";

		/// <summary>Event called when the CheckBox is Checked or unChecked.</summary>
		public CheckBoxChangedEvent Changed;

		/// <summary>If the checkbox is Checked.</summary>
		private bool isChecked;

		/// <summary>
		/// Gets or sets a bool indicating if the control is enabled.
		/// </summary>
		/// <value><c>true</c> if checkbox is checked; otherwise, <c>false</c>.</value>
		public bool IsChecked
		{
			get => this.isChecked;
			set
			{
				bool isSame = (this.isChecked == value);
				this.SetChecked(value);

				if (!isSame && Changed != null)
				{
					this.Changed(this, this.isChecked);
				}
			}
		}

		public Button CheckboxButton { get; set; }
		public Label CheckboxLabel { get; set; }
		/// <summary>
		/// Gets or sets the custom checked material.
		/// </summary>
		/// <value>The custom check box checked material.</value>
		public Material CheckBoxCheckedMaterial { get; set; }
		/// <summary>
		/// Gets or sets the background material. Default is Material.DefaultCheckboxOffName (more info there).
		/// </summary>
		/// <value>The custom check box background material.</value>
		public Material CheckBoxBackgroundMaterial { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckBox" /> class with a designated button class.
		/// </summary>
		public CheckBox()
            : this(false)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckBox" /> class with a given button class.
        /// </summary>
        /// <param name="constructFromContent">If true, no real button will created.<para> Use this constructor in
        /// derived class, when you use your own constructor to create the button an add a label.</para></param>
		public CheckBox(bool constructFromContent) : base(constructFromContent)
		{
			this.Size = CheckBox.DefaultCheckboxControlSize;
			this.CheckBoxBackgroundMaterial = new Material("DefaultCheckboxOff");
			this.CheckBoxCheckedMaterial = new Material("DefaultCheckboxOn");

			if (!constructFromContent)
			{
				this.CheckboxButton = new Button
				{
					Size = CheckBox.DefaultCheckerSize,
					HorizontalAlignment = HorizontalAlignmentType.Left,
					VerticalAlignment = VerticalAlignmentType.Center,
					DefaultMaterial = new Material("DefaultCheckboxOff"),
					Identifier = "CheckBoxButton",
					Dynamic = true,
				};
				this.CheckboxButton.ButtonLabel.Text = "";
				this.Add(this.CheckboxButton);

				this.CheckboxLabel = new Label
				{
					Size = CheckBox.DefaultCheckboxControlSize,
					HandleInput = false,
					HorizontalAlignment = HorizontalAlignmentType.Strech,
					VerticalAlignment = VerticalAlignmentType.Strech,
					Identifier = "CheckBoxLabel",
					Dynamic = true,
				};
				this.Add(this.CheckboxLabel);
			}

			this.isChecked = false;
		}

		/// <summary>
		/// Sets the checked state.
		/// </summary>
		/// <param name="value">if set to <c>true</c> the Checkbox gets checked.</param>
		public void SetChecked(bool value)
		{
			if (value != this.isChecked)
			{
				this.isChecked = value;
				this.dirtyFlag = true;
			}
		}

		/// <summary>
		/// Callback method for the Clicked event.
		/// </summary>
		/// <param name="sender">The object where the event originated.</param>
		private void Clicked(BaseControl sender)
		{
			if (sender == this.CheckboxButton)
			{
				this.IsChecked = !this.IsChecked;
			}
		}

		/// <summary>
		/// Handles the dirty flag.
		/// </summary>
		protected internal override void HandleDirtyFlag()
		{
			if (this.isChecked)
			{
				this.CheckboxButton.DefaultMaterial = this.CheckBoxCheckedMaterial;
			}
			else
			{
				this.CheckboxButton.DefaultMaterial = this.CheckBoxBackgroundMaterial;
			}

			base.HandleDirtyFlag();
		}

		/// <summary>
		/// Determines which content is needed for this element. For every needed content, the value in preloadData will be increased.
		/// </summary>
		/// <param name="data">Preload content data, shared over all elements.</param>
		public override void GetPreloadData(BasePreloadData data)
		{
			base.GetPreloadData(data);

			if (CheckBoxBackgroundMaterial != null)
			{
				data.AddUIMaterial(CheckBoxBackgroundMaterial.Name);
			}
			if (CheckBoxCheckedMaterial != null)
			{
				data.AddUIMaterial(CheckBoxCheckedMaterial.Name);
			}
		}

        /// <summary>
        /// Assign any variable that is reference to this element container or an child of this element containter.
        /// </summary>
        public override void AssignReferences()
		{
			base.AssignReferences();

			this.CheckboxButton = this.GetChild<Button>("CheckBoxButton");
			this.CheckboxButton.Released += this.Clicked;
			this.CheckboxLabel = this.GetChild<Label>("CheckBoxLabel");
		}

		/// <summary>
		/// Releases object references.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			this.CheckboxButton.Released -= this.Clicked;
		}

		/// <summary>
		/// Saves the BaseControl to an XML node.
		/// </summary>
		/// <param name="parentNode">Parent node the XML node for BaseControl will append to.</param>
		/// <param name="info">Additional information, like parent directory.</param>
		/// <returns>The xml node, containing the saved data in xml form for BaseControl.</returns>
		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml(parentNode, info);
			IList<Material> channelMaterialIntern = new List<Material>();
			if (CheckBoxBackgroundMaterial != null)
			{
				channelMaterialIntern.Add(CheckBoxBackgroundMaterial);
			}
			info.ListToXml(node, CheckBoxBackgroundMaterialProperty, channelMaterialIntern);
			IList<Material> channelMaterialExtern = new List<Material>();
			if (CheckBoxCheckedMaterial != null)
			{
				channelMaterialExtern.Add(CheckBoxCheckedMaterial);
			}
			info.ListToXml(node, CheckBoxCheckedMaterialProperty, channelMaterialExtern);
			node.AddAttribute(CheckBoxStateProperty, this.isChecked.ToString());
			return node;
		}

		/// <summary>
		/// Loads the elemt from an xml node.
		/// </summary>
		/// <param name="node">XmlNode with saved element data to load from.</param>
		/// <param name="info">Information about loading, e.g. paths.</param>
		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);
			IList<Material> channelMaterialIntern = info.ListFromXml<Material>(node, CheckBoxBackgroundMaterialProperty);
			if (channelMaterialIntern.Count > 0)
			{
				this.CheckBoxBackgroundMaterial = channelMaterialIntern[0];
			}
			else
			{
				this.CheckBoxBackgroundMaterial = null;
			}
			IList<Material> channelMaterialExtern = info.ListFromXml<Material>(node, CheckBoxCheckedMaterialProperty);
			if (channelMaterialExtern.Count > 0)
			{
				this.CheckBoxCheckedMaterial = channelMaterialExtern[0];
			}
			else
			{
				this.CheckBoxCheckedMaterial = null;
			}
			this.isChecked = bool.Parse(node.GetAttribute(CheckBoxStateProperty, false));
		}
	}
}
