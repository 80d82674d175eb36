namespace Delta.UserInterface.Controls
{
	using Base;
	using LayoutProperties;
	using System.Collections.Generic;
	using System.ComponentModel;
	using Utilities.Datatypes;
	using Utilities.Helpers.Preloading;
	using Utilities.Xml;
	using Materials;

#if ANDROID
	[Android.Runtime.Preserve(AllMembers = true)]
#endif
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DisplayName(nameof(Button))]
	public class Button : BaseControl
	{
		/// <summary>
		/// Default height and width of a Button. Values are in percentage respect to screen. Default: (15%, 3%).
		/// </summary>
		public static readonly Size DefaultButtonSize = new Size(0.15f, 0.03f);

		/// <summary>Xml material name for hovered material.</summary>
		private const string HoveredMaterialProperty = "HoveredMaterial";

		/// <summary>Xml material name for pressed material.</summary>
		private const string PressedMaterialProperty = "PressedMaterial";

		/// <summary>
		/// Gets or sets this instances material that is applied, when the hovered.
		/// </summary>
		/// <value>The hovered material.</value>
		[Category(nameof(Material))]
		[Description("Material used when hovering this button.")]
		[Browsable(true)]
		[DisplayName("Hovered")]
		public Material HoveredMaterial { get; set; }

		/// <summary>
		/// Gets or sets this instances material that is applied, when the control is pressed.
		/// </summary>
		/// <value>The pressed material.</value>
		[Category(nameof(Material))]
		[Description("Material used when this button is clicked")]
		[Browsable(true)]
		[DisplayName("Pressed")]
		public Material PressedMaterial { get; set; }

		[Category("Text")]
		[Description("Button label")]
		[Browsable(true)]
		[DisplayName("Label")]
		public Label ButtonLabel { get; set; }

		/// <summary>
		/// Gets and sets the control transparency. Override setter to apply label transparency as well.
		/// </summary>
		public override float Transparency
		{
			get => base.Transparency;
			set 
			{ 
				if( Transparency != value)
				{
					base.Transparency = value;
					float transparency = 1.0f - Transparency;
					if (PressedMaterial != null)
					{
						PressedMaterial.BlendColor = new Color(DefaultMaterial.BlendColor, transparency);
					}
					if(HoveredMaterial != null)
					{
						HoveredMaterial.BlendColor = new Color(DefaultMaterial.BlendColor, transparency);
					}
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Button" /> class with a designated button class.
		/// </summary>
		public Button() : this(false) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="Button" /> class with a given button class.
		/// </summary>
		/// <param name="constructFromContent">If true, no real button will created.<para> Use this constructor in
		/// derived class, when you use your own constructor to create the button an add a label.</para></param>
		public Button(bool constructFromContent) : base(constructFromContent)
		{
			DefaultMaterial = new Material("DefaultButtonBackground");
			HoveredMaterial = new Material("DefaultButtonHover");
			PressedMaterial = new Material("DefaultButtonPressed");
			HandleInput = true;
			Size = DefaultButtonSize;

			if (!constructFromContent)
			{
				ButtonLabel = new Label
				{
					HorizontalAlignment = HorizontalAlignmentType.Strech,
					VerticalAlignment = VerticalAlignmentType.Strech,
					TextHorizontalAlignment = HorizontalAlignmentType.Center,
					TextVerticalAlignment = VerticalAlignmentType.Center,
					HandleInput = false,
					Dynamic = true,
					Identifier = "Label",
					Text = "Button",
					DefaultMaterial = null
				};
				this.Add(ButtonLabel);
			}
		}

		/// <summary>
		/// Draws the control.
		/// </summary>
		protected override void DrawControl()
		{
			base.DrawControl();

			if (!Enable)
			{
				return;
			}

			switch (DrawState)
			{
				case DrawState.Hovered:
					if (HoveredMaterial != null)
					{
						HoveredMaterial.Draw(DrawArea, ClipArea);
					}
					break;
				case DrawState.Pressed:
					if (PressedMaterial != null)
					{
						PressedMaterial.Draw(DrawArea, ClipArea);
					}
					break;
			}
		}

		/// <summary>
		/// Draw input notification.
		/// </summary>
		protected override void DrawInputNotification()
		{
			// A focus target without a button hint (a tab) is listed with no material.
			Material material;
			if (BaseElement.InputNotificationElements.TryGetValue(this, out material) && material != null)
			{
				Rectangle inputArea = new Rectangle();
				inputArea.Size = this.DrawArea.Size;
				inputArea.Position = this.DrawArea.Position;
				material.Draw(inputArea, BralaVan.Screen.Area);
			}
		}

		/// <summary>
		/// Handles the dirty flag.
		/// </summary>
		protected internal override void HandleDirtyFlag()
		{
			ButtonLabel.ScaleOrientation = ScaleOrientation;
			base.HandleDirtyFlag();
		}

		/// <summary>
		/// Determines which content is needed for this element. For every needed content, the value in preloadData will be increased.
		/// </summary>
		/// <param name="data">Preload content data, shared over all elements.</param>
		public override void GetPreloadData(BasePreloadData data)
		{
			base.GetPreloadData(data);

			if (HoveredMaterial != null)
			{
				data.AddUIMaterial(HoveredMaterial.Name);
			}

			if (PressedMaterial != null)
			{
				data.AddUIMaterial(PressedMaterial.Name);
			}
		}

        /// <summary>
        /// Assign any variable that is reference to this element container or an child of this element containter.
        /// </summary>
        public override void AssignReferences()
		{
			base.AssignReferences();
			this.ButtonLabel = this.GetChild<Label>("Label");
		}

		/// <summary>
		/// Saves the BaseControl to an XML node.
		/// </summary>
		/// <param name="parentNode">Parent node the XML node for BaseControl will append to.</param>
		/// <param name="info">Additional information, like parent directory.</param>
		/// <returns>The xml node, containing the saved data in xml form for BaseControl.</returns>
		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode result = base.SaveToXml(parentNode, info);
			IList<Material> hoveredMaterials = new List<Material>();
			if (HoveredMaterial != null)
			{
				hoveredMaterials.Add(HoveredMaterial);
			}
			info.ListToXml(result, HoveredMaterialProperty, hoveredMaterials);
			IList<Material> pressedMaterials = new List<Material>();
			if (PressedMaterial != null)
			{
				pressedMaterials.Add(PressedMaterial);
			}
			info.ListToXml(result, PressedMaterialProperty, pressedMaterials);
			return result;
		}

		/// <summary>
		/// Loads the elemt from an xml node.
		/// </summary>
		/// <param name="node">XmlNode with saved element data to load from.</param>
		/// <param name="info">Information about loading, e.g. paths.</param>
		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);
			IList<Material> hoveredMaterials = info.ListFromXml<Material>(node, HoveredMaterialProperty);
			if (hoveredMaterials.Count > 0)
			{
				this.HoveredMaterial = hoveredMaterials[0];
			}
			else
			{
				this.HoveredMaterial = null;
			}
			IList<Material> pressedMaterials = info.ListFromXml<Material>(node, PressedMaterialProperty);
			if (pressedMaterials.Count > 0)
			{
				this.PressedMaterial = pressedMaterials[0];
			}
			else
			{
				this.PressedMaterial = null;
			}
		}
	}    
}
