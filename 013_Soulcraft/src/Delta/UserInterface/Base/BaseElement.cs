using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Delta.ContentSystem.Xml;
using BralaVan;
using Delta.InputSystem;
using Delta.InputSystem.Devices;
using Delta.Rendering.Basics.Drawing;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Xml;

namespace Delta.UserInterface.Base
{
	/// <summary>
	///   Abstract base type of each ui element.
	/// </summary>
	[DisplayName("BaseElement"), TypeConverter(typeof (ExpandableObjectConverter))]
	public abstract class BaseElement : IXmlSavable, IComparable, IPreloadable<BasePreloadData>
	{
		#region StringConst

		/// <summary>
		///   Xml node identifier for file root.
		/// </summary>
		public const string FileKeyword = "RootElement";

		/// <summary>
		///   Xml node identifier.
		/// </summary>
		public const string Keyword = "Element";

		private const string IdentifierProperty = "Identifier";
		private const string LayerProperty = "Layer";
		private const string EnableProperty = "Enable";
		private const string VisibleProperty = "Visible";
		private const string MarginProperty = "Margin";
		private const string SizeProperty = "Size";
		private const string HorizontalAlignmentProperty = "HorizontalAlignment";
		private const string VerticalAlignmentProperty = "VerticalAlignment";
		private const string DefaultMaterialProperty = "DefaultMaterial";
		private const string DisabledMaterialProperty = "DisabledMaterial";
		private const string ActiveMaterialProperty = "ActiveMaterial";
		private const string ChildrenProperty = "Children";
		private const string HandleInputProperty = "HandleInput";
		private const string DynamicProperty = "Dynamic";
		private const string ScaleOrientationProperty = "ScaleOrientation";

		#endregion StringConst

		/// <summary>
		///   This version will be written in every save.
		/// </summary>
		public static readonly int Version = 7;

		/// <summary>
		///   Default size.
		/// </summary>
		public static readonly Size DefaultSize = new Size(0.1f, 0.1f);

		/// <summary>
		///   Default scale.
		/// </summary>
		public static readonly float DefaultScale = 1.0f;

		/// <summary>
		///   Hit detection offset.
		/// </summary>
		public static readonly float UserInputControlOffset = 0.005f;

		/// <summary>
		///   Invalid input id used to check if input id is nominaly invalid
		/// </summary>
		protected static readonly int InvalidInputId = -1;

		private static Dictionary<string, int> identifierDictionary = new Dictionary<string, int>();

		/// <summary>
		///   Design width for drawing border.
		/// </summary>
		public static int DesignWidth = 1024;

		/// <summary>
		///   Design height for drawing border.
		/// </summary>
		public static int DesignHeight = 768;

		/// <summary>
		///   Draws border for debug purpose.
		/// </summary>
		public static bool ShowDebug;

		/// <summary>
		///   Indicates that this ui was launched inside the editor tool.
		/// </summary>
		public static bool IsInEditor;

		/// <summary>
		///   Manage game events which can be defined by an "event" action.
		/// </summary>
		public static BaseHookManager HookManager = new BaseHookManager();

		/// <summary>
		///   Notify elements.
		/// </summary>
		public static HashSet<BaseElement> NotifiedElements = new HashSet<BaseElement>();

		/// <summary>
		///   Input notification elements.
		/// </summary>
		public static Dictionary<BaseElement, Material> InputNotificationElements =
			new Dictionary<BaseElement, Material>();

		/// <summary>
		///   Highlight related active elements.
		/// </summary>
		public static List<BaseElement> ActiveInputElements;

		/// <summary>
		///   Highlighted element.
		/// </summary>
		public static List<BaseElement> HighlightElements;

		/// <summary>
		///   Highlighted element.
		/// </summary>
		private static BaseElement highlightedElement;

		/// <summary>
		///   Current blend color for highlight blending.
		/// </summary>
		private static float currentGlowBlendColor = 0.0f;

		private string identifier;
		private int layer;

		private bool active;
		private bool enable;
		private bool visible;

		private Margin margin;

		private Size size;
		private float oldScale;
		private float scale;

		/// <summary>
		///   Enable scaling of child elements.
		/// </summary>
		public bool AutoScaleChildren;

		private DrawState drawState;
		private HorizontalAlignmentType horizontalAlignment;
		private VerticalAlignmentType verticalAlignment;

		/// <summary>
		///   Intern calculated drawing area.
		/// </summary>
		private Rectangle drawArea;

		private ScaleOrientationType scaleOrientation;

		[Browsable(true)]
		private float transparency;

		/// <summary>
		///   All childs.
		/// </summary>
		protected SortedDictionary<int, List<BaseElement>> children;

		/// <summary>
		///   Indicate that element position is dirty.
		/// </summary>
		protected internal bool dirtyFlag;

		private float screenAspectRatio;

		/// <summary>
		///   Name of the content to get a prefab from.
		/// </summary>
		protected string contentName;

		/// <summary>
		///   Flag to indicate that the element should be constructed from a content.
		/// </summary>
		protected bool constructFromContent;

		/// <summary>
		///   Default constructor.
		/// </summary>
		public BaseElement() : this(false)
		{
		}

		/// <summary>
		///   Default constructor.
		/// </summary>
		public BaseElement(bool constructFromContent)
		{
			this.constructFromContent = constructFromContent;

			contentName = "";

			// Generate default identifier
			Identifier = GetType().Name;


			// Create new dictionary of sorted children
			children = new SortedDictionary<int, List<BaseElement>>();


			// Default layer
			Layer = 0;

			// set default values
			Parent = null;
			enable = true;
			visible = true;
			margin = new Margin();
			size = DefaultSize;
			scale = DefaultScale;
			oldScale = DefaultScale;
			HorizontalAlignment = HorizontalAlignmentType.Left;
			VerticalAlignment = VerticalAlignmentType.Top;
			dirtyFlag = true;

			DrawState = DrawState.Default;

			// Init drawing area
			drawArea = new Rectangle(new Point(margin.Left, margin.Top), DefaultSize);

			// default material is white
			DefaultMaterial = new Material();
			DisabledMaterial = new Material();
			HandleInput = false;
			Dynamic = false;

			ClipArea = Rectangle.One;
			scaleOrientation = ScaleOrientationType.None;


			screenAspectRatio = Screen.AspectRatio;
			ScaleOrientationFactor = 1.0f;

			AutoScaleChildren = true;
			ForceUpdate = true;
			UpdateChildsOnEnable = true;
			UserInputControlOffsetMultiplier = 1.0f;

			XFlipped = false;
			YFlipped = false;

			transparency = 0.0f;
		}

		#region Properties

		/// <summary>
		///   Currently highlighted element.
		/// </summary>
		public static BaseElement HighlightedElement
		{
			get { return highlightedElement; }
			set
				{
					highlightedElement = value;
					currentGlowBlendColor = 0.0f;
				}
		}

		/// <summary>
		///   Name of this element. Used also as code identifier.
		/// </summary>
		[Browsable(true), Category("Common"), DisplayName("Name"),
		Description("Name of this element. Used also as code identifier.")]
		public string Identifier
		{
			get { return identifier; }
			set
				{
					if (!value.Equals(identifier))
					{
						identifier = value;
						dirtyFlag = true;
					}
				}
		}

		/// <summary>
		///   Dynamic relativ to parent draw layer. Default value [0]
		/// </summary>
		[Browsable(true), Category("Design"), DisplayName("Layer"),
		Description("Dynamic relativ to parent draw layer. Default value [0]")]
		public int Layer
		{
			get { return layer; }
			set
				{
					if (layer != value)
					{
						// A child is stored under its layer key in the parent, so changing the
						// layer has to remove and re-add it for the parent's lists to stay
						// consistent.
						if (Parent != null)
						{
							Parent.Remove(this);
							layer = value;
							Parent.Add(this);
						}
						layer = value;
					}
				}
		}

		/// <summary>
		///   Parent widget. Can be null if is root.
		/// </summary>
		[Browsable(false)]
		public BaseElement Parent { get; private set; }

		/// <summary>
		///   Indicates if this widget is the root widget (has no parent)
		/// </summary>
		[Browsable(false)]
		public bool IsRoot
		{
			get { return Parent == null; }
		}

		/// <summary>
		///   Sets whether this element will be active or not.
		/// </summary>
		[Browsable(false)]
		public virtual bool Active
		{
			get { return active; }
			set
				{
					if (active != value)
					{
						// Children are set before this element's own flag; the recursive walk
						// reaches every descendant.
						ForEachElement(child =>
							               {
								               child.Active = value;
								               return true;
							               }, true);
						active = value;
					}
				}
		}

		/// <summary>
		///   Sets whether this element will be active or not.
		/// </summary>
		public bool UpdateChildsOnEnable { get; set; }

		/// <summary>
		///   Enable or disable this element.
		/// </summary>
		[Browsable(true), Category("Common"), DisplayName("Enable"),
		Description("Enable or disable this element.")]
		public virtual bool Enable
		{
			get { return enable; }
			set
				{
					if (enable != value)
					{
						// With UpdateChildsOnEnable off, only this element changes and its
						// children keep their own Enable state.
						if (UpdateChildsOnEnable)
						{
							ForEachElement(child =>
								               {
									               child.Enable = value;
									               return true;
								               }, true);
						}
						enable = value;
					}
				}
		}

		/// <summary>
		///   Element visibility.
		/// </summary>
		[Browsable(true), Category("Common"), DisplayName("Visible"),
		Description("Element visibility.")]
		public virtual bool Visible
		{
			get { return visible; }
			set
				{
					if (visible != value)
					{
						visible = value;
						dirtyFlag = true;
					}
				}
		}

		/// <summary>
		///   Relative margin to a parent element.
		/// </summary>
		[Browsable(false)]
		public Margin Margin
		{
			get { return margin; }
			set
				{
					if (margin != value)
					{
						margin = value;
						dirtyFlag = true;
					}
				}
		}

		/// <summary>
		///   Relative margin in pixel space to a parent element.
		/// </summary>
		[Browsable(true), Category("Alignment"), DisplayName("Margin"),
		Description("Relative margin in pixel space to a parent element.")]
		public Margin PixelMargin
		{
			// Pixel values are converted using DesignWidth on both axes, so relative units are
			// fractions of the design width. For example, 102.4 pixels becomes 0.1.
			get { return Margin*DesignWidth; }
			set { Margin = value/DesignWidth; }
		}

		/// <summary>
		///   Relative element position to parent.
		/// </summary>
		[Browsable(false)]
		public Point Position
		{
			get
				{
					if (Parent != null)
					{
						return new Point(drawArea.Left - Parent.drawArea.Left, drawArea.Top - Parent.DrawArea.Top);
					}
					return new Point(0.0f, 0.0f);
				}
		}

		/// <summary>
		///   Element size.
		/// </summary>
		[Browsable(false)]
		public Size Size
		{
			get { return size; }
			set
				{
					if (size != value)
					{
						size = value;
						dirtyFlag = true;
					}
				}
		}

		/// <summary>
		///   Element size in pixel size.
		/// </summary>
		[Browsable(true), Category("Design"), DisplayName("Size"), Description("Element size in pixel size.")]
		public Size PixelSize
		{
			get { return Size*DesignWidth; }
			set { Size = value/DesignWidth; }
		}

		/// <summary>
		///   Element scale.
		/// </summary>
		[Browsable(false)]
		public float Scale
		{
			get { return scale; }
			set
				{
					// Negative scales are clamped to 0. Changes of 0.0001 or less are ignored, so
					// oldScale keeps the value from before the last real change.
					value = MathHelper.Max(0, value);

					if (MathHelper.Abs(scale - value) > MathHelper.Epsilon)
					{
						oldScale = scale;
						scale = value;
						dirtyFlag = true;
					}
				}
		}

		/// <summary>
		///   Reference to the current drawstate which defines the element look.
		/// </summary>
		[Browsable(false)]
		public virtual DrawState DrawState
		{
			get { return drawState; }
			protected set { drawState = value; }
		}

		/// <summary>
		///   Horizontal alignment.
		/// </summary>
		[Browsable(true), Category("Alignment"), DisplayName("Horizontal"),
		Description("Horizontal alignment.")]
		public HorizontalAlignmentType HorizontalAlignment
		{
			get { return horizontalAlignment; }
			set
				{
					if (horizontalAlignment != value)
					{
						horizontalAlignment = value;
						dirtyFlag = true;
					}
				}
		}

		/// <summary>
		///   Vertical alignment.
		/// </summary>
		[Browsable(true), Category("Alignment"), DisplayName("Vertical"),
		Description("Vertical alignment.")]
		public VerticalAlignmentType VerticalAlignment
		{
			get { return verticalAlignment; }
			set
				{
					if (verticalAlignment != value)
					{
						verticalAlignment = value;
						dirtyFlag = true;
					}
				}
		}

		/// <summary>
		///   Intern calculated drawing area.
		/// </summary>
		[Browsable(false)]
		public Rectangle DrawArea
		{
			get { return drawArea; }
			internal set { drawArea = value; }
		}

		/// <summary>
		///   Area where this element can be clipped.
		/// </summary>
		[Browsable(false)]
		public Rectangle ClipArea { get; internal set; }

		/// <summary>
		///   Default material used as background.
		/// </summary>
		[Browsable(true), Category("Material"), DisplayName("Default"),
		Description("Material that used as default for background or something else.")]
		public Material DefaultMaterial { get; set; }

		/// <summary>
		///   Disabled material.
		/// </summary>
		[Browsable(true), Category("Material"), DisplayName("Disabled"),
		Description("Material used when the button is disabled")]
		public Material DisabledMaterial { get; set; }

		/// <summary>
		///   Active material.
		/// </summary>
		[Browsable(true), Category("Material"), DisplayName("Active"), Description("Material for the active state.")]
		public Material ActiveMaterial { get; set; }

		/// <summary>
		///   Gets or sets the highlight material.
		/// </summary>
		/// <value>The highlight material.</value>
		public Material HighlightMaterial { get; set; }

		/// <summary>
		///   True --> element listens for input events.
		/// </summary>
		[Browsable(true)]
		public bool HandleInput { get; set; }

		/// <summary>
		///   Always ignoring inputs from touch or active objects..
		/// </summary>
		[Browsable(true)]
		public bool IgnoreInput { get; set; }

		/// <summary>
		///   Dynamically created if true. Won't be serialized in instance mode.
		/// </summary>
		[Browsable(false)]
		public bool Dynamic { get; set; }

		/// <summary>
		///   Gets the root element.
		/// </summary>
		[Browsable(false)]
		public BaseElement Root
		{
			get
				{
					if (IsRoot)
					{
						return this;
					}
					if (Parent != null)
					{
						return Parent.Root;
					}
					return null;
				}
		}

		/// <summary>
		///   ScaleOrientation of this element in relation to the current aspect ratio.
		/// </summary>
		[Browsable(true), Category("Alignment"), DisplayName("ScaleOrientation"),
		Description("Scale element in on orientation in aspectratio.")]
		public ScaleOrientationType ScaleOrientation
		{
			get { return scaleOrientation; }
			set
				{
					if (scaleOrientation != value)
					{
						scaleOrientation = value;

						// The orientation is pushed to all non-Dynamic descendants, so a child's
						// own orientation set earlier is overwritten.
						ForEachElement(child =>
							               {
								               // do not overwrite dynamic scale orientations      
								               if (!child.Dynamic)
								               {
									               child.ScaleOrientation = scaleOrientation;
								               }
								               return true;
							               }, true);
						dirtyFlag = true;
					}
				}
		}

		/// <summary>
		///   Scale factor regarding the scale orientation. Scales base on the orientation of the design.
		/// </summary>
		public float ScaleOrientationFactor { get; private set; }

		/// <summary>
		///   Amount of childrens.
		/// </summary>
		[Browsable(false)]
		public int ChildrenCount { get; private set; }

		/// <summary>
		///   This property forces to update this element. (THIS IS DEBUGGING ONLY!)
		/// </summary>
		[Browsable(false)]
		public bool ForceUpdate { get; set; }

		/// <summary>
		///   Gets or sets the input control offset multiplier.
		///   Define scales the size of inputs detection.
		/// </summary>
		/// <value>The input control offset multiplier.</value>
		public float UserInputControlOffsetMultiplier { get; set; }

		/// <summary>
		///   Flip element on x axis.
		/// </summary>
		[Browsable(true)]
		public bool XFlipped { get; set; }

		/// <summary>
		///   Flop element on y axis.
		/// </summary>
		[Browsable(true)]
		public bool YFlipped { get; set; }

		/// <summary>
		///   Overall element transparency. Default 0.
		/// </summary>
		public virtual float Transparency
		{
			get { return transparency; }
			set
				{
					// [0, 1]
					value = Math.Min(1.0f, Math.Max(0.0f, value));

					if (transparency != value)
					{
						transparency = value;
						// Transparency is stored as the inverse of alpha: 0 means fully opaque.
						// For example, 0.25 gives alpha 0.75. The alpha is written into each
						// material's blend color, so materials assigned later do not pick it up.
						var alpha = 1.0f - transparency;
						if (DefaultMaterial != null)
						{
							DefaultMaterial.BlendColor = new Color(DefaultMaterial.BlendColor, alpha);
						}
						if (ActiveMaterial != null)
						{
							ActiveMaterial.BlendColor = new Color(ActiveMaterial.BlendColor, alpha);
						}
						if (DisabledMaterial != null)
						{
							DisabledMaterial.BlendColor = new Color(DisabledMaterial.BlendColor, alpha);
						}
						if (HighlightMaterial != null)
						{
							HighlightMaterial.BlendColor = new Color(HighlightMaterial.BlendColor, alpha);
						}
					}
				}
		}

		#endregion

		#region IPreloadable

		/// <summary>
		///   returns a list of content that should be pre-loaded, such as models
		/// </summary>
		public virtual void GetPreloadData(BasePreloadData data)
		{
			if (DefaultMaterial != null)
			{
				data.AddUIMaterial(DefaultMaterial.Name);
			}
			if (DisabledMaterial != null)
			{
				data.AddUIMaterial(DisabledMaterial.Name);
			}
			if (ActiveMaterial != null)
			{
				data.AddUIMaterial(ActiveMaterial.Name);
			}

			ForEachElement(element =>
				               {
					               element.GetPreloadData(data);
					               return true;
				               });
		}

		#endregion

		#region IComparable Members

		/// <summary>
		///   Compares this object to another.
		///   Currently compares the identifier strings as a case sensitive operation.
		/// </summary>
		public int CompareTo(object other)
		{
			if (other is BaseElement)
			{
				return Identifier.CompareTo((other as BaseElement).Identifier);
			}
			throw new ArgumentException();
		}

		#endregion

		#region IUnique Members

		/// <summary>
		///   Sets the unique identifier of this object.
		///   Currently not implemented.
		/// </summary>
		public void SetIdentifier(int identifier)
		{
		}

		/// <summary>
		///   needs to be run before the object is saved to memory
		/// </summary>
		/// <returns>The identifier.</returns>
		/// <param name="tellIfIdentifierNeeded">If set to <c>true</c> tell if identifier needed.</param>
		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			return InvalidInputId;
		}

		#endregion

		#region Child managment

		/// <summary>
		///   Add a new child element.
		/// </summary>
		/// <param name="element">Member of class BaseWidget.</param>
		public void Add(BaseElement element)
		{
			Add(element, false);
		}

		/// <summary>
		///   Add a new child element.
		///   Used to change the identifier automatically.
		/// </summary>
		/// <param name="element">Member of class BaseWidget.</param>
		/// <param name="checkIdentifier">If true and an element with the same identifier already exists the element will be renamed.</param>
		public virtual void Add(BaseElement element, bool checkIdentifier)
		{
			if (element != null)
			{
				element.Parent = this;

				if (checkIdentifier)
				{
					// Renaming happens after Parent is set but before the element is stored, so
					// the stored element already has its new name.
					element.Identifier = GetNextFreeIdentifier(element);
				}

				List<BaseElement> elements;

				// Find the layer element list to add the element to
				if (children.TryGetValue(element.Layer, out elements))
				{
					elements.Add(element);
				}
				else
				{
					elements = new List<BaseElement> {element};
					children.Add(element.Layer, elements);
				}

				// Set dirty flag
				dirtyFlag = true;

				ChildrenCount++;
			}
		}

		/// <summary>
		///   Add element at a given position at the children list.
		/// </summary>
		public virtual void AddAtPosition(BaseElement element, int position)
		{
			if (element != null)
			{
				element.Parent = this;

				List<BaseElement> elements;

				// Find the layer element list to add the element to
				if (children.TryGetValue(element.Layer, out elements))
				{
					// The position is an index into this layer's list only. When the layer does
					// not exist yet, the position is ignored.
					elements.Insert(position, element);
				}
				else
				{
					elements = new List<BaseElement> {element};
					children.Add(element.Layer, elements);
				}

				// Set dirty flag
				dirtyFlag = true;

				ChildrenCount++;
			}
		}

		/// <summary>
		///   Performs an action for each element.
		/// </summary>
		/// <param name="elementDelegate">The element delegate.</param>
		/// <returns>True if finished without failure. False if failure or 'break' was happened.</returns>
		public bool ForEachElement(ElementDelegate elementDelegate)
		{
			return ForEachElement(elementDelegate, false, false);
		}

		/// <summary>
		///   Performs an acton for each element.
		/// </summary>
		/// <param name="elementDelegate">The element delegate.</param>
		/// <param name="recursive">if set to <c>true</c> [recursive].</param>
		/// <returns>True if finished without failure. False if failure or 'break' was happened.</returns>
		public bool ForEachElement(ElementDelegate elementDelegate, bool recursive)
		{
			return ForEachElement(elementDelegate, recursive, false);
		}

		/// <summary>
		///   Performs an action for each element.
		/// </summary>
		/// <param name="elementDelegate">The element delegate.</param>
		/// <param name="recursive">if set to <c>true</c> [recursive].</param>
		/// <param name="returnSelf">if set to <c>true</c> [return self].</param>
		/// <returns>True if finished without failure. False if failure or 'break' was happened.</returns>
		public bool ForEachElement(ElementDelegate elementDelegate, bool recursive, bool returnSelf)
		{
			// The delegate returns false to stop the walk. With returnSelf, the element itself is
			// visited before its children, layer by layer from lowest to highest.
			if (returnSelf && !elementDelegate(this))
			{
				return false;
			}

			if (children.Count > 0)
			{
				// Foreach child in the list
				foreach (var elements in children.Values)
				{
					foreach (var child in elements)
					{
						// Also for child
						if (recursive)
						{
							// The recursive walk visits every descendant, parents before their
							// children; a false anywhere stops the whole walk.
							if (!child.ForEachElement(elementDelegate, recursive, true))
							{
								return false;
							}
						}
						else
						{
							if (!elementDelegate(child))
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		///   Gets the maximum child size.
		/// </summary>
		/// <returns>Size of the maximum.</returns>
		protected virtual Size GetMaximumChildSize()
		{
			return DrawArea.Size;
		}

		/// <summary>
		///   Gets the next free identifier. Identifier will be made 'unique'. Use to avoid identifier collapses.
		/// </summary>
		/// <param name="element">Element.</param>
		/// <returns>String identifier.</returns>
		public static string GetNextFreeIdentifier(BaseElement element)
		{
			var identifier = Keyword;
			if (element != null)
			{
				identifier = element.Identifier;
			}

			int value;

			// The counters are shared across all elements for the whole process, so suffixes keep
			// rising and are not reset per tree. The first call for a name yields "<name>0", the
			// next "<name>1". This does not check whether that name is already used in the tree.
			if (identifierDictionary.TryGetValue(identifier, out value))
			{
				identifierDictionary[identifier] = ++value;
			}
			else
			{
				identifierDictionary.Add(identifier, 0);
				value = 0;
			}


			return identifier + value.ToString();
		}

		/// <summary>
		///   Gets the child by its identifier.
		/// </summary>
		public BaseElement GetChild(string identifierToFind)
		{
			return GetChild(identifierToFind, false);
		}

		/// <summary>
		///   Gets the child by its identifier.
		/// </summary>
		public BaseElement GetChild(string identifierToFind, bool recursive)
		{
			BaseElement child = null;

			ForEachElement(element =>
				               {
					               if (element != null && element.Identifier == identifierToFind)
					               {
						               child = element;
						               return false;
					               }

					               return true;
				               }, recursive, true);

			return child;
		}

		/// <summary>
		///   Gets the child by its identifier.
		/// </summary>
		public T GetChild<T>(string identifierToFind) where T : BaseElement
		{
			return GetChild<T>(identifierToFind, false);
		}

		/// <summary>
		///   Gets the child by its identifier.
		/// </summary>
		public T GetChild<T>(string identifierToFind, bool recursive) where T : BaseElement
		{
			return GetChild(identifierToFind, recursive) as T;
		}

		/// <summary>
		///   Gets all children at given layer.
		/// </summary>
		public List<BaseElement> GetChildren(int layer = 0)
		{
			// Returns null, not an empty list, when the layer has no entry. The typed overload
			// turns that into an empty list.
			if (children == null || !children.ContainsKey(layer))
			{
				return null;
			}

			return children[layer];
		}

		/// <summary>
		///   Gets all children at given layer as given type.
		/// </summary>
		public List<T> GetChildren<T>(int layer = 0) where T : BaseElement
		{
			var elements = new List<T>();

			var layerChildren = GetChildren(layer);
			if (layerChildren == null)
			{
				return elements;
			}

			foreach (var child in layerChildren)
			{
				if (child is T)
				{
					elements.Add(child as T);
				}
			}

			return elements;
		}

		/// <summary>
		///   Remove element.
		/// </summary>
		public virtual bool Remove(BaseElement element)
		{
			List<BaseElement> elements;

			// Remove element from children
			if (element != null && children.TryGetValue(element.Layer, out elements) && elements.Remove(element))
			{
				dirtyFlag = true;
				ChildrenCount--;
				return true;
			}
			return false;
		}

		/// <summary>
		///   Remove all children.
		/// </summary>
		public virtual void RemoveAll()
		{
			var elementsToRemove = new List<BaseElement>();

			// Find all non dynamic elements and remove them
			foreach (var childrenValue in children.Values)
			{
				foreach (var child in childrenValue)
				{
					// Dynamic children survive RemoveAll, and so survive Dispose. Removal does not
					// clear a child's Parent.
					if (!child.Dynamic)
					{
						elementsToRemove.Add(child);
					}
				}
			}

			foreach (var element in elementsToRemove)
			{
				Remove(element);
			}


			elementsToRemove.Clear();
		}

		#endregion

		#region Update

		/// <summary>
		///   Updates this instance.
		/// </summary>
		public virtual void Update()
		{
			// Hidden elements skip layout, the control update, their children and Tick. A newly
			// constructed element has ForceUpdate set, so it gets one layout pass once it shows.
			if (!Visible)
			{
				return;
			}

			// Update screen aspect ratio
			if (MathHelper.Abs(screenAspectRatio - Screen.AspectRatio) > MathHelper.Epsilon)
			{
				// The handler receives the old ratio before the field is overwritten; by default
				// it only marks roots dirty, and their layout pass then marks the children dirty.
				OnScreenAspectratioChanged(Screen.AspectRatio, screenAspectRatio);
				screenAspectRatio = Screen.AspectRatio;
			}


			// Find out if we need to update ourself
			if ((dirtyFlag && Visible) || ForceUpdate)
			{
				// Calculate draw area
				HandleDirtyFlag();
			}

			// update control
			UpdateControl();

			// update childs
			ForEachElement(child =>
				               {
					               child.Update();
					               return true;
				               });

			if (!IsInEditor)
			{
				Tick();
			}
		}

		/// <summary>
		///   Update control for derived classes.
		/// </summary>
		protected virtual void UpdateControl()
		{
		}

		/// <summary>
		///   When elements will updated multi languages the UpdateMultiLanguage function will be called.
		///   This function can be overwritten in derived classes for various MultiLanguage updates.
		/// </summary>
		public virtual void UpdateLanguage()
		{
		}

		/// <summary>
		///   Derive this to get a tick update.
		/// </summary>
		protected virtual void Tick()
		{
		}

		#endregion

		#region Drawing

		/// <summary>
		///   Draw the UI, draw function created in derived class.
		///   Calls "DrawControl()" and then draws the children.
		/// </summary>
		public virtual void Draw()
		{
			// An element clipped away entirely by its ancestors is neither drawn nor has its
			// children drawn.
			if (!Visible || ClipArea == Rectangle.Zero)
			{
				return;
			}

			// Draw control
			DrawControl();

			// Draw children
			ForEachElement(child =>
				               {
					               child.Draw();
					               return true;
				               });

			// Only if in game pad mode
			if (Input.ActiveDevice == DeviceType.GamePad)
			{
				// Draw highlight if this element is software highlighted
				if (this == HighlightedElement)
				{
					DrawHighlight();
				}

				if (InputNotificationElements.ContainsKey(this))
				{
					DrawInputNotification();
				}
			}
		}

		/// <summary>
		///   Draws the input notification.
		/// </summary>
		protected virtual void DrawInputNotification()
		{
			Material icon;

			if (InputNotificationElements.TryGetValue(this, out icon))
			{
				var buttonDrawArea = new Rectangle {Size = icon.Size, Position = DrawArea.Position};

				icon.Draw(buttonDrawArea, Screen.Area);
			}
		}

		/// <summary>
		///   Draws the highlight. Override this to change highlight draw behavior.
		/// </summary>
		protected virtual void DrawHighlight()
		{
			if (HighlightMaterial == null)
			{
				return;
			}

			// Update blend color
			currentGlowBlendColor += Time.Delta*180.0f;

			if (currentGlowBlendColor > 360.0f)
			{
				currentGlowBlendColor = 0.0f;
			}

			var color = Color.White;
			color.A = 0.0f + MathHelper.Abs(MathHelper.Sin(currentGlowBlendColor))*1.0f;

			// Calculate size
			var areaToDraw = new Rectangle();
			// The highlight takes its size from the material, scaled by the orientation factor,
			// and is centred on the element rather than filling it.
			areaToDraw.Size = HighlightMaterial.Size*ScaleOrientationFactor;
			areaToDraw.Center = DrawArea.Center;


			HighlightMaterial.BlendColor = color;
			HighlightMaterial.Draw(areaToDraw, Screen.Area);
		}

		/// <summary>
		///   Draw this control. Call first own function and then DrawChild.
		/// </summary>
		protected virtual void DrawControl()
		{
			var drawRect = DrawArea;

			drawRect.XFlipped = XFlipped;
			drawRect.YFlipped = YFlipped;

			if (Enable)
			{
				if (DefaultMaterial != null)
				{
					DefaultMaterial.Draw(drawRect, ClipArea);
				}
				if (active && ActiveMaterial != null)
				{
					ActiveMaterial.Draw(drawRect, ClipArea);
				}
			}
			else
			{
				if (DisabledMaterial != null)
				{
					DisabledMaterial.Draw(drawRect, ClipArea);
				}
			}


			// Draws colored rect around buttons, based on their current draw state
			if (ShowDebug)
			{
				switch (DrawState)
				{
					case DrawState.Default:
						Rect.DrawOutline(drawRect, Color.White);
						break;
					case DrawState.Hovered:
						Rect.DrawOutline(drawRect, Color.Red);
						break;
					case DrawState.Pressed:
						Rect.DrawOutline(drawRect, Color.Green);
						break;
				}
			}
		}

		#endregion

		#region Clone

		/// <summary>
		///   Clone this instance and return the clone.
		/// </summary>
		public BaseElement Clone()
		{
			var memoryInfo = SaveToMemory();

			// The type needs a public parameterless constructor. The clone gets its parent's
			// reference, but the parent's child lists do not include it.
			var clone = Activator.CreateInstance(GetType()) as BaseElement;

			clone.LoadFromMemory(memoryInfo);
			clone.Parent = Parent;

			// Reload all references after loading
			clone.AssignReferences();

			return clone;
		}

		#endregion Clone

		/// <summary>
		///   Default dispose function
		/// </summary>
		public virtual void Dispose()
		{
			RemoveAll();
		}

		/// <summary>
		///   Derive this to get notified on every draw or resize update
		///   Call base function.
		/// </summary>
		protected internal virtual void HandleDirtyFlag()
		{
			// Roots lay out against the full screen and clip to it; children lay out inside the
			// parent's draw area and clip to the parent's clip area, so a parent must be laid out
			// before its children.
			var parentArea = IsRoot ? Screen.Area : Parent.DrawArea;
			var clipArea = IsRoot ? Screen.Area : Parent.ClipArea;

			float width, height;

			// Get DesktopMaximumSize
			var parentSize = Parent != null ? Parent.GetMaximumChildSize() : parentArea.Size;

			// Calculate element size
			var elementWidth = Size.Width;
			var elementHeight = Size.Height;

			// Set default scale orientation factor
			ScaleOrientationFactor = 1.0f;

			var elementMargin = Margin;


			// Size calculations for horz or vert orientation indepentent elements
			if (ScaleOrientation == ScaleOrientationType.Horizontal)
			{
				var screenWidth = Screen.Area.Width;

				var designAspectRatio = DesignWidth / (float) DesignHeight;

				// Horizontal mode ties size to screen width. With the 1024x768 design the design
				// ratio is about 1.333, so a screen 1.777 wide gives a factor of about 1.333 and a
				// 0.1-wide element becomes about 0.133 wide.
				ScaleOrientationFactor = screenWidth / designAspectRatio;

				elementWidth *= ScaleOrientationFactor;

				// Guards the height/width ratio against division by zero when the stored width is
				// 0; the height then follows the scaled width so the element keeps its stored
				// shape.
				var elementWidthOkay = Size.Width < float.Epsilon
					                       ? float.Epsilon
					                       : Size.Width;

				elementHeight = elementWidth*(Size.Height/elementWidthOkay);

				elementMargin *= ScaleOrientationFactor;
			}
			else if (ScaleOrientation == ScaleOrientationType.Vertical)
			{
				var designAspectRatio = DesignHeight / (float) DesignWidth;

				var screenHeight = Screen.Area.Height;

				// Vertical mode ties size to screen height. The design ratio is 768/1024 = 0.75,
				// so a screen height of 1 gives a factor of about 1.333.
				ScaleOrientationFactor = screenHeight / designAspectRatio;

				elementHeight *= ScaleOrientationFactor;

				// Guards the width/height ratio against division by zero when the stored height is
				// 0.
				var elementHeightOkay = Size.Height < float.Epsilon
					                        ? float.Epsilon
					                        : Size.Height;

				elementWidth = elementHeight*(Size.Width/elementHeightOkay);

				elementMargin *= ScaleOrientationFactor;
			}


			// Horizontal alignment
			if (HorizontalAlignment == HorizontalAlignmentType.Left)
			{
				width = parentArea.Left;
			}
			else if (HorizontalAlignment == HorizontalAlignmentType.Right)
			{
				width = parentArea.Right - elementWidth;
			}
			else if (HorizontalAlignment == HorizontalAlignmentType.Center)
			{
				width = parentArea.Center.X - (elementWidth*0.5f);
			}
			else if (HorizontalAlignment == HorizontalAlignmentType.Strech)
			{
				// Stretch ignores the element's own width and takes the parent's maximum child
				// size, which derived types can narrow by overriding GetMaximumChildSize.
				width = parentArea.Left;

				elementWidth = parentSize.Width;
			}
			else
			{
				width = 0;
			}

			// Vertical alignment
			if (VerticalAlignment == VerticalAlignmentType.Top)
			{
				height = parentArea.Top;
			}
			else if (VerticalAlignment == VerticalAlignmentType.Bottom)
			{
				height = parentArea.Bottom - elementHeight;
			}
			else if (VerticalAlignment == VerticalAlignmentType.Center)
			{
				height = parentArea.Center.Y - (elementHeight*0.5f);
			}
			else if (VerticalAlignment == VerticalAlignmentType.Strech)
			{
				height = parentArea.Top;
				elementHeight = parentSize.Height;
			}

			else
			{
				height = 0;
			}


			// Scale and update size

			// Keep xy aspect ratio
			var scaleWidth = elementWidth*Scale;
			var scaleHeight = elementHeight*Scale;

			// Place the correctly scaled and sized drawing area
			width = width + elementMargin.Left - elementMargin.Right + (elementWidth - scaleWidth)*0.5f;
			height = height + elementMargin.Top - elementMargin.Bottom + (elementHeight - scaleHeight)*0.5f;

			var lastSize = drawArea.Size;

			drawArea = new Rectangle(new Point(width, height), new Size(scaleWidth, scaleHeight));


			// The previous size is captured before drawArea is replaced, so OnSizeChanged receives
			// both the new and the old size and fires only on a real change.
			if (lastSize != drawArea.Size)
			{
				OnSizeChanged(drawArea.Size, lastSize);
			}

			// Call update on scaler change
			if (MathHelper.Abs(scale - oldScale) > MathHelper.Epsilon)
			{
				OnScalerChanged(Scale, oldScale);
			}

			Rectangle intersection;
			// The clip area shrinks down the tree: each element clips to its own area intersected
			// with its parent's clip, and Draw skips an element whose clip area is Rectangle.Zero.
			drawArea.GetIntersection(clipArea, out intersection);
			ClipArea = intersection;


			if (AutoScaleChildren)
			{
				// Children are rescaled by the ratio new/old, so a child's own scale is kept
				// relative to its parent. For example, a parent going from 1 to 2 turns a child at
				// 0.5 into 1. oldScale is reset only after this, so the ratio is applied once.
				var scaleChanged = MathHelper.Abs(scale - oldScale) > MathHelper.Epsilon;
				// When the scale was set to 0, oldScale is 0 on the next change and this ratio
				// divides by zero.
				var scaler = scale/oldScale;
				ForEachElement(child =>
					               {
						               if (scaleChanged)
						               {
							               child.Scale *= scaler;
						               }
						               // Children are always marked dirty here, even without a
						               // scale change, because their layout depends on this
						               // element's new draw area.
						               child.dirtyFlag = true;
						               return true;
					               });
				if (scaleChanged)
				{
					oldScale = scale;
				}
			}


			// Done.
			dirtyFlag = false;
			// ForceUpdate is cleared after one forced layout, so it acts only once unless it is
			// set again.
			ForceUpdate = false;
		}

		/// <summary>
		///   Called when scaler is changed.
		/// </summary>
		protected virtual void OnScalerChanged(float currentScler, float oldScaler)
		{
		}

		/// <summary>
		///   On draw area size changed.
		/// </summary>
		protected virtual void OnSizeChanged(Size currentSize, Size oldSize)
		{
		}

		/// <summary>
		///   When screen aspect ratio is changed it will send all root elements.
		/// </summary>
		protected virtual void OnScreenAspectratioChanged(float currentAsp, float oldAsp)
		{
			// Update root dirtyFlag
			if (IsRoot)
			{
				dirtyFlag = true;
			}
		}

		#region InputManager

		/// <summary>
		///   Intersection test between an element and a screenpoint.
		/// </summary>
		public bool IntersectsElement(Point screenPosition)
		{
			return IntersectsElement(screenPosition, UserInputControlOffset);
		}

		/// <summary>
		///   Intersection test between an element and a screenpoint.
		/// </summary>
		public bool IntersectsElement(Point screenPosition, float inputOffset)
		{
			return DrawArea.Intersects(screenPosition, inputOffset);
		}

		/// <summary>
		///   Gets the 'nearest' intersected element regarding the layers.
		/// </summary>
		public BaseElement GetIntersectedElement(Point screenPosition)
		{
			return GetIntersectedElement(screenPosition, UserInputControlOffset);
		}

		/// <summary>
		///   Gets the 'nearest' intersected element regarding the layers.
		/// </summary>
		public BaseElement GetIntersectedElement(Point screenPosition, float offset)
		{
			if (!Visible)
			{
				return null;
			}

			// Test all children first
			foreach (var pair in children.Values.Reverse())
			{
				foreach (var element in pair)
				{
					var child = element.GetIntersectedElement(screenPosition, offset);

					if (child != null && !child.IgnoreInput)
					{
						return child;
					}
				}
			}

			// ActiveInputElements test
			var intersects = true;

			// While ActiveInputElements holds anything, this element itself can only be hit if the
			// point also lies on one of those elements. Children returned above skip this check.
			if (ActiveInputElements != null && ActiveInputElements.Count > 0)
			{
				intersects = false;

				foreach (var element in ActiveInputElements)
				{
					if (!element.IgnoreInput)
					{
						if (element.DrawArea.Intersects(screenPosition, offset*element.UserInputControlOffsetMultiplier))
						{
							intersects = true;
							break;
						}
					}
				}
			}

			// Check element itself
			if (ClipArea.Intersects(screenPosition, offset*UserInputControlOffsetMultiplier) && intersects)
			{
				return this;
			}
			return null;
		}

		/// <summary>
		///   Gets all intersected elements.
		///   NOTE: Not implemented ActiveInputElements here
		/// </summary>
		public List<BaseElement> GetAllIntersectedElements(Point screenPosition)
		{
			return GetAllIntersectedElements(screenPosition, UserInputControlOffset);
		}

		/// <summary>
		///   Gets all intersected elements.
		///   NOTE: Not implemented ActiveInputElements here
		/// </summary>
		public List<BaseElement> GetAllIntersectedElements(Point screenPosition, float offset)
		{
			var intersectedElements = new List<BaseElement>();

			// Unlike GetIntersectedElement, this one filters on HandleInput and Enable and
			// collects every match, with parents before children and higher layers first.
			if (Visible && HandleInput && enable)
			{
				if (ClipArea.Intersects(screenPosition, offset))
				{
					intersectedElements.Add(this);
				}
			}

			// Test all children
			foreach (var pair in children.Values.Reverse())
			{
				foreach (var element in pair)
				{
					intersectedElements.AddRange(element.GetAllIntersectedElements(screenPosition, offset));
				}
			}

			return intersectedElements;
		}

		#endregion

		#region XmlSavable

		/// <summary>
		///   Save the gui to a file.
		/// </summary>
		public bool Save(string filename)
		{
			var memoryInfo = SaveToMemory();

			return memoryInfo.Save(filename);
		}

		/// <summary>
		///   Save this element to memory.
		/// </summary>
		public XmlNode SaveToMemory()
		{
			var documentNode = new XmlNode(FileKeyword, true);

			// Create info
			var info = new XmlInfo(documentNode, Version, LoadSaveMode.InstanceMode);

			// Save this element to xml node
			SaveToXml(documentNode, info);

			info.LoadSaveFinished();

			return documentNode;
		}

		/// <summary>
		///   Load a gui element from the content folder.
		/// </summary>
		public bool Load()
		{
			// Only a warning is logged; loading still goes on with the content name as it stands.
			if (contentName == "" || !constructFromContent)
			{
				Log.Warning(
					this.GetType()
					    .Name.ToString() +
					": Can not load any design without content name. Use constructor with 'constructFromContent = true' parameter and set the contentName property in our derived class. Or use the Load function with a file name.");
			}
			return Load(contentName, false);
		}

		/// <summary>
		///   Load a gui element from the content folder
		/// </summary>
		public bool Load(string filename)
		{
			return Load(filename, false);
		}

		/// <summary>
		///   Load a gui element from the content folder
		///   This function is for for the instance based loading (file-only).
		/// </summary>
		public bool Load(string filename, bool fromFile)
		{
			XmlNode node = null;

			// An empty name skips reading, and LoadFromMemory(null) then returns false.
			if (filename != "")
			{
				if (fromFile == false)
				{
					var file = new XmlContent(filename);
					node = file.XmlData;
				}
				else
				{
					node = XmlNode.LoadFile(filename);
				}
			}

			return LoadFromMemory(node);
		}

		/// <summary>
		///   Load this element from memory.
		/// </summary>
		public bool LoadFromMemory(XmlNode documentNode)
		{
			if (documentNode != null)
			{
				// Create new info
				var info = new XmlInfo(documentNode);


				// Load project file
				var xmlNode = documentNode.GetChild(Keyword);

				if (xmlNode != null)
				{
					LoadFromXml(xmlNode, info);

					info.LoadSaveFinished();

					return true;
				}
			}
			return false;
		}


		/// <summary>
		///   This function will be called on a element typeof ExternalElement (for custom elements) from its parent.
		///   Can be overwritten from derived ExternalElement elements.
		/// </summary>
		public virtual void InitializeCustomElements()
		{
		}

		/// <summary>
		///   Forces to assign object references.
		/// </summary>
		public virtual void AssignReferences()
		{
			ForEachElement(element =>
				               {
					               element.AssignReferences();
					               return true;
				               });

			dirtyFlag = true;
		}

		/// <summary>
		///   Its now important to pass XmlNodes, because the serializer also serializes
		///   the root node part of Project.xml (the game properties for example).
		/// </summary>
		public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			var csDesignNode = info.SaveToXml(parentNode, Keyword, this);

			// Instance mode writes out every field and child. Any other mode writes only what
			// info.SaveToXml wrote.
			if (info.Mode == LoadSaveMode.InstanceMode)
			{
				// Save the unique attributes
				csDesignNode.AddAttribute(IdentifierProperty, Identifier);
				csDesignNode.AddAttribute(LayerProperty,
				                          Layer.ToString(CultureInfo.InvariantCulture.NumberFormat));

				csDesignNode.AddAttribute(EnableProperty, Enable.ToString());
				csDesignNode.AddAttribute(VisibleProperty, Visible.ToString());

				// Numbers use the invariant culture so that layouts saved on one device load on
				// devices with other number formats. Alignments and orientation are written as
				// their integer values, so reordering those enums changes what existing files
				// mean.
				csDesignNode.AddAttribute(MarginProperty, Margin.ToString(CultureInfo.InvariantCulture.NumberFormat));
				csDesignNode.AddAttribute(SizeProperty, Size.ToString());

				csDesignNode.AddAttribute(HorizontalAlignmentProperty,
				                          ((int) HorizontalAlignment).ToString(CultureInfo.InvariantCulture.NumberFormat));
				csDesignNode.AddAttribute(VerticalAlignmentProperty,
				                          ((int) VerticalAlignment).ToString(CultureInfo.InvariantCulture.NumberFormat));

				csDesignNode.AddAttribute(HandleInputProperty, HandleInput.ToString());


				csDesignNode.AddAttribute(DynamicProperty, Dynamic.ToString());


				// Write materials
				IList<Material> materials = new List<Material>();

				if (DefaultMaterial != null)
				{
					materials.Add(DefaultMaterial);
				}

				// Each material is written as a list of zero or one entry, so a missing material
				// loads back as null.
				info.ListToXml(csDesignNode, DefaultMaterialProperty, materials);


				// Write disabled material
				IList<Material> disabledMaterial = new List<Material>();

				if (DisabledMaterial != null)
				{
					disabledMaterial.Add(DisabledMaterial);
				}

				info.ListToXml(csDesignNode, DisabledMaterialProperty, disabledMaterial);

				// Write active material
				IList<Material> activeMaterial = new List<Material>();

				if (ActiveMaterial != null)
				{
					activeMaterial.Add(ActiveMaterial);
				}

				info.ListToXml(csDesignNode, ActiveMaterialProperty, activeMaterial);


				csDesignNode.AddAttribute(ScaleOrientationProperty,
				                          ((int) ScaleOrientation).ToString(CultureInfo.InvariantCulture.NumberFormat));


				// Write children
				var children = new List<BaseElement>();
				// Children are saved in layer order, and each one keeps its own Layer attribute,
				// so loading files them under the right key again.
				ForEachElement(child =>
					               {
						               children.Add(child);
						               return true;
					               });

				if (children != null && children.Count > 0)
				{
					info.ListToXml(csDesignNode, ChildrenProperty, children);
				}
			}

			// Return design node
			return csDesignNode;
		}

		/// <summary>
		///   Load instance element from xml node.
		///   SKIP NODE: The XmlNode given at this level should already be skiped to the level of the element which uses this
		///   function.
		/// </summary>
		public virtual void LoadFromXml(XmlNode node, XmlInfo info)
		{
			// Reset childs and child count
			children.Clear();
			ChildrenCount = 0;
			dirtyFlag = true;

			if (info.Mode == LoadSaveMode.InstanceMode)
			{
				// Read the unique element properties
				Identifier = node.GetAttribute(IdentifierProperty, false);
				// Setting Layer here can move this element between its parent's lists if it
				// already has a parent.
				Layer = int.Parse(node.GetAttribute(LayerProperty, false),
				                  CultureInfo.InvariantCulture.NumberFormat);

				// Missing or malformed attributes make the Parse calls throw, so partial files are
				// not accepted.
				Enable = bool.Parse(node.GetAttribute(EnableProperty, false));
				Visible = bool.Parse(node.GetAttribute(VisibleProperty, false));

				Margin = Margin.Parse(node.GetAttribute(MarginProperty, false),
				                      CultureInfo.InvariantCulture.NumberFormat);
				Size = Size.FromString(node.GetAttribute(SizeProperty, false));

				HorizontalAlignment =
					(HorizontalAlignmentType)
					int.Parse(node.GetAttribute(HorizontalAlignmentProperty, false),
					          CultureInfo.InvariantCulture.NumberFormat);
				VerticalAlignment =
					(VerticalAlignmentType)
					int.Parse(node.GetAttribute(VerticalAlignmentProperty, false),
					          CultureInfo.InvariantCulture.NumberFormat);

				HandleInput = bool.Parse(node.GetAttribute(HandleInputProperty, false));

				Dynamic = bool.Parse(node.GetAttribute(DynamicProperty, false));


				IList<Material> materials = info.ListFromXml<Material>(node, DefaultMaterialProperty);


				if (materials.Count > 0)
				{
					DefaultMaterial = materials[0];
				}
				else
				{
					DefaultMaterial = null;
				}


				// Read disabled material
				IList<Material> disabledMaterial = info.ListFromXml<Material>(node, DisabledMaterialProperty);


				if (disabledMaterial.Count > 0)
				{
					DisabledMaterial = disabledMaterial[0];
				}
				else
				{
					DisabledMaterial = null;
				}


				// Read active material
				IList<Material> activeMaterial = info.ListFromXml<Material>(node, ActiveMaterialProperty);


				if (activeMaterial.Count > 0)
				{
					ActiveMaterial = activeMaterial[0];
				}
				else
				{
					ActiveMaterial = null;
				}


				// ScaleOrientation support
				if (info.CheckVersion(2))
				{
					ScaleOrientation =
						(ScaleOrientationType)
						int.Parse(node.GetAttribute(ScaleOrientationProperty, false),
						          CultureInfo.InvariantCulture.NumberFormat);
				}


				// Read children
				IList<BaseElement> children = info.ListFromXml<BaseElement>(node, ChildrenProperty);

				foreach (var child in children)
				{
					Add(child);
				}
			}
		}

		#endregion
	}
}
