#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using Delta.ContentSystem;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Testing;
using Delta.InputSystem;

#endregion

namespace Delta.Scenes.BaseUI
{
    /// <summary>
    ///   Defines a basic rectangular user interface Control.
    ///   Every UIElement can have child elements.
    ///   All UIElements must be drawn and updated exclusivly from scene objects.
    /// </summary>
    public abstract class BaseUIElement : IDisposable, ISaveByteData
    {
        #region Fields

        /// <summary>
        /// This constant defines the fallback control position from the top left
        /// control corner.
        /// </summary>
        protected static readonly Point DefaultPosition = new Point(0.5f, 0.5f);

        /// <summary>
        /// This constant defines the fallback control size.
        /// </summary>
        internal protected static readonly Size DefaultSize = new Size(0.2f, 0.15f);

        /// <summary>
        /// This constant defines the fallback minimum control size.
        /// </summary>
        protected static readonly Size DefaultMinSize = new Size(0.02f, 0.02f);

        /// <summary>
        ///   A default scaling value.
        /// </summary>
        protected const float DefaultScaling = 1f;

        /// <summary>
        ///   Minimum final scale factor at which showing the control
        ///   is still meaningful. Use this in your control code to
        ///   hide it when getting too small, for example, since
        ///   drawing it gets really expensive then otherwise.
        /// </summary>
        private const float MinScaleFactor = 0.01f;

        /// <summary>
        ///   Version number of the saved element data.
        /// </summary>
        private const int VersionNumber = 1;

        /// <summary>
        ///   Minimum size which prevents the size from falling
        ///   below (getting below would be possible using Scale
        ///   Factors). This prevents objects from vanishing
        ///   unintendedly.
        /// </summary>
        public Size MinSize;

        /// <summary>
        ///   Internal size of this control.
        /// </summary>
        private Size size;

        /// <summary>
        ///   Flag stating whether the control aspect ratio should be
        ///   kept locked. If this is set, whenever you modify
        ///   <see cref="Size" />, the height will be adapted in such
        ///   a way that the aspect ratio of the design will be kept.
        ///   You probably shouldn't edit this directly, instead use
        ///   the appropriate property in the <see cref="BaseUIScene" />.
        /// </summary>
        private bool isAspectRatioLocked;

        /// <summary>
        ///  Relative distance to the parent control in percent of its container.
        /// </summary>
        private Point orgPos;

        /// <summary>
        ///   The control state of this control.
        /// </summary>
        private ControlState state;

        /// <summary>
        ///   The parent of this element. If 'parent' is null,
        ///   the innerArea is identical to the element's DrawingArea.
        /// </summary>
        private BaseUIElement parent;

        /// <summary>
        ///   The drawing area of this ui element is cached for performance reasons.
        ///   The value set by the function <see cref="Update" />.
        /// </summary>
        private Rectangle cachedDrawingArea;

        /// <summary>
        ///   Returns the design this element was built with.
        ///   The fallback/default design shouldn't be set in this property.
        /// </summary>
        private UIElementDesign design;

        /// <summary>
        ///   Degree of rotation of this element.
        /// </summary>
        private float rotation;
        #endregion Fields


        #region Properties

        /// <summary>
        /// Supplies what Design returns whenever no custom design is set. The aspect-ratio lock and
        /// DrawControl both read it through Design, so an implementation that throws makes both
        /// throw.
        /// </summary>
        protected abstract UIElementDesign FallbackDesign { get; }
        /// <summary>
        ///   Reference to the scene to which the GUI belongs to
        ///   Sub-UI elements have no scene instance attached,
        ///   this can be retrieved in PostInit().
        ///   If the UI control is added to a GUIContainer.
        /// </summary>
        public BaseUIScene Scene { get; protected set; }


        /// <summary>
        ///   Gets or sets size of the control. Only bigger sizes will be set,
        ///   if the new size is smaller than <see cref="MinSize" /> the 
        ///   property returns with this size, <see cref="MinSize" />.
        ///   <remarks><para>For performance reasons it isn't recommended to use
        ///   Size helper functions like Scale,... when it is possible to
        ///   adjust <see cref="Scale" /> so the Size wouldn't need not be changed
        ///   often. This saves not only performance but also memory pressure.
        /// </para></remarks>
        /// </summary>
        public virtual Size Size
        {
            get
            {
                return size;
            }

            set
            {
                // Captured before clamping so SizeChanged reports the previous value. The event
                // fires on every assignment, even when the size ends up unchanged.
                Size oldSize = size;
                
                // Clamped against MinSize before the aspect-ratio step.
                size = Size.Max(value, MinSize);

                // Width is rebuilt from the clamped height and the design's width/height ratio, so
                // while the lock is on only the height of the assigned value counts. Example: a
                // design of 0.4 x 0.2 gives ratio 2, so assigning 0.3 x 0.1 yields 0.2 x 0.1.
                if (IsAspectRatioLocked)
                {
                    Size rasterSize = Design.Size;
                    float aspectRatio = rasterSize.Width / rasterSize.Height;
                    size.Width = size.Height * aspectRatio;
                }

                if (SizeChanged != null)
                    SizeChanged(this, size, oldSize);
            }
        }

        /// <summary>
        ///   Gets and sets the flag the flag which states whether the
        ///   control aspect ratio should be kept locked. If this is set,
        ///   whenever you modify <see cref="Size" />, the height will be
        ///   adapted in such a way that the aspect ratio of the design
        ///   will be kept.
        /// </summary>
        [Editable("Sizing")]
        public bool IsAspectRatioLocked
        {
            get
            {
                return isAspectRatioLocked;
            }

            set
            {
                if (IsAspectRatioLocked != value)
                {
                    isAspectRatioLocked = value;

                    // Reassigning Size reapplies the ratio at once and also raises SizeChanged.
                    // Switching the lock off leaves the current size as it is.
                    if (IsAspectRatioLocked)
                    {
                        // Trigger this one time in order to resize in aspect ratio.
                        Size = Size;
                    }
                }
            }
        }

        /// <summary>
        ///   The relative position of this element related to the parent <see cref="AnchorPoint" />.
        /// </summary>
        public virtual Point LocalPosition
        {
            get
            {
                return orgPos;
            }
            set
            {
                orgPos = value;
            }
        }

        /// <summary>
        ///   Gets and sets the control state.
        /// </summary>
        public virtual ControlState State
        {
            get
            {
                return state;
            }
            set
            {
                // A disabled control only leaves that state through Enabled or Invisible. Hovered,
                // Pressed and Disabled assignments are dropped without notice, so input handling
                // cannot press it.
                if (state == ControlState.Disabled) // Don't set a new state when disabled.
                {
                if (value == ControlState.Enabled || value == ControlState.Invisible)
                {
                    state = value;
                }
            }
                else
                {
                    state = value;
                }
            }
        }

        /// <summary>
        ///   Gets and sets the parent element of this element.
        /// </summary>
        public BaseUIElement Parent
        {
            get
            {
                return parent;
            }

            private set
            {
                // Scene is copied from the new parent only at attach time and cleared on detach.
                // The element's own children keep whatever Scene they already had.
                parent = value;

                if (parent != null)
                    Scene = parent.Scene;
                else
                    Scene = null;
            }
        }

        /// <summary>
        ///   Gets and sets the name of the control. Used
        ///   as identification for this instance.
        /// </summary>
        [Editable]
        public string Name { get; set; }

        /// <summary>
        ///   Area of this element on the screen.
        /// </summary>
        public virtual Rectangle LocalArea
        {
            get
            {
                return new Rectangle(LocalPosition, Size);
            }

            set
            {
                // Position is applied before Size, and Size may be clamped or aspect-adjusted, so
                // reading LocalArea back can differ from the assigned rectangle.
                LocalPosition = value.TopLeft;
                Size = value.Size;
            }
        }

        /// <summary>
        ///   The element itself combined with all child element areas.
        /// </summary>
        public Rectangle DrawingArea
        {
            // Holds the rectangle computed by the last Update. It stays at its default until then
            // and is not refreshed while the element is Invisible.
            get { return cachedDrawingArea; }
        }

        /// <summary>
        ///   Anchor type of the element. This element is located next (distanced) to the anchor point.
        /// </summary>
        [Editable]
        public AnchorType AnchorPoint { get; set; }

        /// <summary>
        ///   Returns the design this element was built with.
        ///   Never returns null.
        ///   The fallback, default design shouldn't be set in this property.
        /// </summary>
        public UIElementDesign Design
        {
            get
            {
                // Use fallback design if none is available.
                if (design == null)
                    return FallbackDesign;

                // Use custom design.
                return design;
            }
            set
            {
                // Compares against the stored field rather than the fallback, so assigning null
                // reverts to FallbackDesign and calls OnDesignChanged with null.
                if (value != design)
                {
                    design = value;
                    OnDesignChanged(design);
                }
            }
        }

        /// <summary>
        ///   Gets whether a custom design is used.
        /// </summary>
        public bool IsCustomDesignUsed { get { return design != null; } }

        /// <summary>
        ///   This byte-array can be used to store custom data in the given UI element.
        /// </summary>
        public ISaveByteData DataBag { get; set; }

        /// <summary>
        ///   The tool tip text can be used to show a help text on hovering with the mouse above the specified element.
        /// </summary>
        public string ToolTipText { get; set; }

        /// <summary>
        ///   Rotation of the UI element (0.0f to 1.0f)
        /// </summary>
        public float Rotation
        {
            get { return rotation; }
            set
            {
                rotation = value;
                // Any non-zero value is logged and reset, so Rotation always reads 0 and Save
                // always writes 0.
                if (rotation != 0)
                {
                    Log.Info("The rotation of UI controls is currently not supported.");
                    rotation = 0;
                }
            }
        }

        /// <summary>
        ///   Event for friendly input handling of the size changed logic.
        /// </summary>
        public event ControlSizeEvent SizeChanged;

        /// <summary>
        ///   Event for friendly input handling of the drag events like Start and dragging.
        ///   An EndDragging event is raised when the left mouse key is released.
        ///   <remarks>LeftMouse.Pressed will return false when the
        ///   mouse key self is pressed here because this event is
        ///   processed earlier than the update/input call strategy.
        ///	</remarks>
        /// </summary>
        public event ControlDragEvent Dragging;

#region GamepadTrigger Variables
    /// <summary>
    /// True as soon as any one of the four neighbour links is set.
    /// </summary>
    public bool GamePadTriggerable
    {
        get
        {
            if ((UpSelectionElement != null) || (RightSelectionElement != null) || (DownSelectionElement != null) || (LeftSelectionElement != null))
                return true;
            else
                return false;
        }
    }

    public BaseUIElement UpSelectionElement { get; set; }
    public BaseUIElement RightSelectionElement { get; set; }
    public BaseUIElement DownSelectionElement { get; set; }
    public BaseUIElement LeftSelectionElement { get; set; }
#endregion

        /// <summary>
        ///   Gets and sets whether the control should be updated and drawn.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        ///   All child controls of the current one. This
        ///   is public read-only. Add and remove child elements using
        ///   the appropriate functions, <see cref="Add" /> and <see cref="Remove" />.
        /// </summary>
        public StackList<BaseUIElement> Children { get; private set; }
#endregion Properties


#region Constructors

        /// <summary>
        ///   Creates a new GUIElement instance with zero sizes.
        /// </summary>
        protected BaseUIElement()
        {
            // MinSize is in place before any Size assignment, yet size itself stays zero here
            // because Size is never assigned. The clamp only applies on the first set.
            MinSize = DefaultMinSize;
            // The state field starts at Invisible, so this assignment passes the Disabled guard in
            // the State setter.
            State = ControlState.Enabled;
            AnchorPoint = AnchorType.None;
            IsActive = true;

            // Default name set to class name
            Name = "<" + StringHelper.GetClassName(GetType()) + ">";

            Children = new StackList<BaseUIElement>();

            UpSelectionElement = null;
            DownSelectionElement = null;
            RightSelectionElement = null;
            LeftSelectionElement = null;
        }
#endregion Constructors


#region Public/Internal/Protected Methods

        /// <summary>
        ///   Determines whether the this control or one of its sub controls is at the given position
        ///   defined by the cursorPosition.
        /// </summary>
        /// <param name="absoluteQuadspacePosition">The absolute Quadspace position of the cursor / fingerposition .</param>
        internal protected bool IsInControl(Point absoluteQuadspacePosition)
        {
            // Tests only this element's cached DrawingArea as of the last Update; children's areas
            // are not consulted.
            return DrawingArea.Intersects(absoluteQuadspacePosition);
        }


    /// <summary>
        ///   Releases all children of this control and detaches it from its parent.
        /// </summary>
        public virtual void Dispose()
        {
            // Children are copied first because each child's Dispose calls Remove on this element,
            // which would change Children during enumeration.
            List<BaseUIElement> disposeChildren = new List<BaseUIElement>();

            foreach (BaseUIElement control in Children)
                disposeChildren.Add(control);
            
            foreach (var control in disposeChildren)
                control.Dispose();

            // Dispose this element itself.
            if (Parent != null)
            {
                // Remove also clears Parent and Scene. By this point Children has been emptied by
                // the loop above.
                Parent.Remove(this);
                Parent = null;
            }
        }

        /// <summary>
        ///   This function is called when the UI should trigger the input events which where caused by the raw input data.
        ///   The UI will relocate the raw data position to the affected Position in the UI. It is directly triggered in
        ///   the input update stage of the scene.
        /// </summary>
        /// <param name="inputData">Raw data combined with the relocated loaction in the UI. </param>
        public virtual void OnInputEvent(Command inputData)
        {
            // The value -1 marks "no drag state". Every case below either assigns a real state or
            // returns, so unrecognised event names never reach the handlers.
            DragState dragState = (DragState)(-1);
            switch (inputData.EventName)
            {
                case "DragBegin":
                    dragState = DragState.DragBegin;
                    // Goes through the State setter, so a disabled control stays disabled.
                    State = ControlState.Pressed;
                    break;
                case "DragMove":
                    dragState = DragState.DragMove;
                    break;
                case "DragEnd":
                // A click is reported to handlers as DragEnd.
                case "Click":
                    // Only a pressed control changes here. It becomes Hovered if the release
                    // position is still inside its last computed area, otherwise Enabled.
                    dragState = DragState.DragEnd;
                    // On release state keep hovered instead of enabled.
                    
                    if (State == ControlState.Pressed)
                        State = IsInControl(inputData.Position) ? ControlState.Hovered : ControlState.Enabled;
                    break;
                default:
                    return;
            }

            if (dragState != (DragState)(-1))
            {
                // The virtual hook runs before subscribers. Dragging is raised only if
                // inputData.IsHandled is still false afterwards.
                OnDragging(dragState, inputData);
                if (Dragging != null && !inputData.IsHandled)
                    Dragging(this, dragState, inputData);
            }
        }
#endregion Public/Internal/Protected Methods

#region Event Handlers

        protected virtual void OnDesignChanged(UIElementDesign newDesign)
        {
            
        }

        protected virtual void OnDragging(DragState dragType, Command inputData)
        {
            
        }
#endregion Event Handlers

#region Child Handling

        /// <summary>
        ///   Adds a child control to the current one for a multiple level tree-like structure.
        ///   The child is removed from its old parent first.
        /// </summary>
        /// <param name="newChild">Control to add.</param>
        public void Add(BaseUIElement newChild)
        {
            // Null, the element itself and an existing child are ignored, so adding twice does not
            // duplicate.
            if (newChild == null || newChild == this || newChild.Parent == this)
                return;

            // Remove from the old parent's list.
            if (newChild.Parent != null)
            {
                // Detaching first keeps each element in exactly one Children list. Parent is set
                // last, so the child picks up this element's Scene.
                newChild.Parent.Remove(newChild);
            }
            
            // Add the new item to the list of child items.
            Children.Push(newChild);

            // Set a reference to the parent.
            newChild.Parent = this;
        }

        /// <summary>
        ///   Removes a child control from the current one. If the given control isn't a child item , the function just stops.
        /// </summary>
        /// <param name="childControl">The control to remove.</param>
        public void Remove(BaseUIElement childControl)
        {
            // A non-child is logged and left untouched, so its Parent is not cleared.
            if (!Children.Remove(childControl))
            {
                Log.Warning("The '" + childControl + "' is no child control of '" + this + "'.");
                return;
            }

            // Also resets Scene to null through the Parent setter.
            childControl.Parent = null;
        }

        /// <summary>
        ///   Returns the first UI control, which intersects this position.
        ///   This function checks the current element and all child elements for a collision with the cursor position.
        /// </summary>
        /// <returns>UI control which intersects givin position. null if no control matches.</returns>
        /// <param name="absCursorPosition">Cursor position in the UI virtual coordinate system.</param>
        public BaseUIElement GetControl(Point absCursorPosition)
        {
            // Invisible hides the whole subtree from hit testing.
            if (State == ControlState.Invisible)
                return null;

            // Children are tested first, so the deepest hit wins over its ancestors. Among
            // siblings, the first in enumeration order wins.
            foreach (BaseUIElement child in Children)
            {
                BaseUIElement childControl = child.GetControl(absCursorPosition);
                if (childControl != null)
                    return childControl;
            }

            // If this element supports management ignore it.
            if (BaseUIScene.IsManagementControl(this))
                return null;

            // Intersection failed by this element.
            if (!DrawingArea.Intersects(absCursorPosition))
                return null;

            // Reached only if no child matched, this element is not a management control, and the
            // point lies in its cached area. A management control itself is never returned, though
            // its children can be.
            return this;
		}

        /// <summary>
        ///   Finds first named control (depth first) in the element tree.
        /// </summary>
        public BaseUIElement GetControl(string controlName)
        {
            // Depth first with children before this element, so a descendant sharing this
            // element's name is returned instead of it. Names compare case-sensitively.
            foreach (BaseUIElement childControl in Children)
            {
                var foundControl = childControl.GetControl(controlName);
                if (foundControl != null)
                    return foundControl;
            }

            if (Name == controlName)
                return this;

            return null;
		}

        /// <summary>
        ///   Updates the window with a default frame and all child elements.
        /// </summary>
        internal protected virtual void Update()
        {
            // If (more or less) invisible, don't update.
            if (State == ControlState.Invisible)
                    return;

            // This element's area must be cached before its children update, because each child
            // positions itself from Parent.DrawingArea.
            cachedDrawingArea = ComputeDrawingArea();

            // If control is at least enabled or hovered and is "active".
            if (State >= ControlState.Enabled && IsActive)
            {
                // Update children.
                for (int i = 0; i < Children.Count; i++)
                {
                    // Children update only for Enabled, Hovered or Pressed (by enum order) and
                    // only when IsActive. Under a Disabled or inactive parent their cached areas
                    // stay as they were.
                    Children[i].Update();
                }
            }
        }

        /// <summary>
        ///   Computes and returns the drawing area (by position and scaling).
        ///   This value is then saved to the cachedDrawingArea property.
        /// </summary>
        protected Rectangle ComputeDrawingArea()
        {
            // Topleft point of the finished element.
            Point topLeft = Parent != null ? Parent.DrawingArea.TopLeft + GetTopLeftOffset() : GetTopLeftOffset();

            // A root element uses LocalPosition as an absolute position and ignores AnchorPoint.
            if (Parent != null)
            {
                Point parentAnchorPoint = GetParentAnchorPosition();
                // With an anchor, LocalPosition is ignored and the element is placed by its size
                // alone. With None, LocalPosition is an offset from the parent's top-left.
                // Example: parent area at (0,0) sized 1 x 1, anchor Middle and size 0.2 x 0.2 give
                // (0.5, 0.5) + (-0.1, -0.1) = (0.4, 0.4).
                topLeft = AnchorPoint != AnchorType.None ?  parentAnchorPoint + GetTopLeftOffset() :  parentAnchorPoint + LocalPosition;
            }
            else
                topLeft = LocalPosition;

            // Parent.DrawingArea is the parent's cached value, so this is only current when the
            // parent was updated first.
            return new Rectangle(topLeft, Size);
        }

        /// <summary>
        ///   Determines the local element offset according to the anchor point.
        /// </summary>
        private Point GetTopLeftOffset()
        {
            // Returns the offset from the parent anchor to this element's top-left. Middle centres
            // the element on the parent's centre. The other anchors place it beside the anchor
            // point: TopLeft puts its bottom-right corner on the parent's top-left, and
            // BottomRight puts its top-left on the parent's bottom-right. With a 0.2 x 0.2 size,
            // TopLeft gives (-0.2, -0.2) and Left gives (-0.2, -0.1).
            Size size = Size;

            switch (AnchorPoint)
            {
                // The control positions itself relative to the local area area.
                case AnchorType.None:
                    return LocalPosition;

                // The control positions itself relative to its center.
                case AnchorType.Middle:
                    return new Point(-size.WidthHalf, -size.HeightHalf);

                // The control positions itself relative to its top-left corner.
                case AnchorType.TopLeft:
                    return new Point(-size.Width, -size.Height);

                // The control positions itself relative to its top-center position.
                case AnchorType.Top:
                    return new Point(-size.WidthHalf, -size.Height);

                // The control positions itself relative to its top-right corner.
                case AnchorType.TopRight:
                    return new Point(0, -size.Height);

                // The control positions itself relative to its middle-right position.
                case AnchorType.Right:
                    return new Point(0, -size.HeightHalf);

                // The control positions itself relative to its bottom-right corner.
                case AnchorType.BottomRight:
                    return new Point(0, 0);

                // The control positions itself relative to its bottom-center position.
                case AnchorType.Bottom:
                    return new Point(-size.WidthHalf, 0);

                // The control positions itself relative to its bottom-left corner.
                case AnchorType.BottomLeft:
                    return new Point(-size.Width, 0);

                // The control positions itself relative to its middle-left position.
                case AnchorType.Left:
                    return new Point(-size.Width, -size.HeightHalf);

                // Reached only for values outside the enum, such as an unknown byte read by
                // LoadData. Together with the default in GetParentAnchorPosition, the element's
                // top-left then lands on the parent's top-left.
                default:
                    Log.Warning("The anchor point '" + AnchorPoint + "' isn't implemented yet, will just return .");
                    return Point.Zero;
            }
        }

        /// <summary>
        ///   Determines the anchor position on the parent's drawing area.
        /// </summary>
        private Point GetParentAnchorPosition()
        {
            // Uses the parent's cached area; callers must check Parent for null first.
            Rectangle area = Parent.DrawingArea;

            switch (AnchorPoint)
            {
                // None shares TopLeft's anchor, so without an anchor LocalPosition is measured
                // from the parent's top-left corner.
                case  AnchorType.None:
                case AnchorType.TopLeft:
                    return area.TopLeft;
                
                case AnchorType.Middle:
                    return area.Center;
                
                case AnchorType.Top:
                    return new Point(area.Center.X, area.Top);
                
                case AnchorType.TopRight:
                    return area.TopRight;
                
                case AnchorType.Right:
                    return new Point(area.Right, area.Center.Y);
                
                case AnchorType.BottomRight:
                    return area.BottomRight;
                
                case AnchorType.Bottom:
                    return new Point(area.Center.X, area.Bottom);

                case AnchorType.BottomLeft:
                    return area.BottomLeft;
                
                case AnchorType.Left:
                    return new Point(area.Left, area.Center.Y);

                default : 
                    Log.Warning("The anchor point '" + AnchorPoint + "' isn't implemented yet, will just return .");
                    return area.TopLeft;
            }
        }

        /// <summary>
        ///   Draws the window background design and all children.
        /// </summary>
        internal protected void Draw()
        {
            // Only Invisible suppresses drawing of the element and its subtree. Disabled and
            // inactive elements are still drawn.
            if (State == ControlState.Invisible)
                return;

            DrawControl();
        }

        /// <summary>
        ///   Draws the window background design and all children.
        /// </summary>
        protected virtual void DrawControl()
        {
            if (Design != null)
                Design.DrawControl(this);

            // Children are drawn after this element's design, in list order.
            for (int i = 0; i < Children.Count; i++)
            {
                Children[i].Draw();
            }
        }
#endregion Child Handling

#region Save/Load

        /// <summary>
        /// Outlines the cached area, so it shows the position as of the last Update.
        /// </summary>
        protected virtual void DrawDebugInfo()
        {
            Rendering.Basics.Drawing.Rect.DrawOutline(DrawingArea, Color.Red, Rotation);
        }

        /// <summary>
        ///   Returns a deep clone of this UI element. A deep clone includes
        ///   all children and data bags attached to this element.
        /// </summary>
        public BaseUIElement Clone()
        {
            // The clone is built by a Save/Load round-trip, so only serialised data is copied.
            // MinSize, the aspect-ratio lock, IsActive, the selection links and event subscribers
            // are not, and the clone has no parent. GetType() must be creatable by Factory.
            var bytes = Save();
            var clone = Factory.CreateInstance(GetType(), null) as BaseUIElement;
            clone.Load(bytes);

            return clone;
        }

        /// <summary>
        /// Throws InvalidCastException when T does not match the runtime type of the clone.
        /// </summary>
        public T Clone<T>() where T : BaseUIElement
        {
            return (T)(object)Clone();
        }

        /// <summary>
        ///   Saves the element including all its children.
        /// </summary>
        public byte[] Save()
        {
            byte[] bytes;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(ms);
                SaveData(writer);
                // Layout is the SaveData block, an Int32 child count, then each child through
                // BinaryContent. Load reads them in the same order.
                writer.Write(Children.Count);
                foreach (BaseUIElement controlContainer in Children)
                {
                    BinaryContent.SaveObject(writer, controlContainer);
                }
                bytes = ms.ToArray();
            }
            return bytes;
        }

        /// <summary>
        ///   When overriden in a derived class, writes all required data for saving a UI element
        ///   to the given stream. All element-specific data must be saved in that method.
        /// </summary>
        protected virtual void SaveData(BinaryWriter dataWriter)
        {
            // Save version number.
            const int versionNumber = 1;
            // Every field below is read back by LoadData in exactly this order. A derived override
            // must stay in step with its LoadData counterpart.
            dataWriter.Write(versionNumber);

            // BinaryWriter.Write rejects a null string, so Name must be set before saving.
            dataWriter.Write(Name);
            LocalArea.Save(dataWriter);
            dataWriter.Write((byte)State);
            dataWriter.Write(Rotation);
            dataWriter.Write((byte)AnchorPoint);

            bool storeData = (DataBag != null);
            dataWriter.Write(storeData);
            if (storeData)
            {
                BinaryContent.SaveObject(dataWriter, DataBag);
            }

            // Check if design is a custom design.
            bool isCustomDesign = (design != null);
            dataWriter.Write(isCustomDesign);
            // Only a custom design is stored and the fallback is never written. A loaded element
            // without one uses its own type's FallbackDesign.
            if (isCustomDesign)
            {
                BinaryContent.SaveObject(dataWriter, design);
            }

            // Null is stored as an empty string, so a null tooltip loads back as an empty string.
            dataWriter.Write(ToolTipText != null ? ToolTipText : "");
        }

        /// <summary>
        ///   Resets this element with the given saved state.
        /// </summary>
        public void Load(byte[] savedData)
        {
            // Load adds to the current state: existing children are kept and the loaded ones are
            // appended after them.
            using (MemoryStream ms = new MemoryStream(savedData))
            {
                BinaryReader reader = new BinaryReader(ms);

                LoadData(reader);
                int childCount = reader.ReadInt32();
                for (int i = 0; i < childCount; i++)
                {
                    BaseUIElement controlContainer = BinaryContent.LoadObject<BaseUIElement>(reader);
                    // Add reparents each loaded child to this element, which also sets its Scene.
                    Add(controlContainer);
                }
            }
        }

        protected virtual void LoadData(BinaryReader dataReader)
        {
            // Read version number.
            int versionNumber = dataReader.ReadInt32();

            switch (versionNumber)
            {
                // Position and size go straight into the fields, bypassing the MinSize clamp, the
                // aspect-ratio lock and SizeChanged.
                case 1:
                    Name = dataReader.ReadString();
                    orgPos.Load(dataReader);
                    size.Load(dataReader);
                    // Passes through the State setter, so an element that is currently Disabled
                    // only accepts Enabled or Invisible. A fresh element is Enabled and accepts
                    // any saved state.
                    State = (ControlState)dataReader.ReadByte();
                    // Read to keep the stream position; the setter turns the value into 0
                    // regardless.
                    Rotation = dataReader.ReadSingle();
                    AnchorPoint = (AnchorType)dataReader.ReadByte();

                    if (dataReader.ReadBoolean())
                        this.DataBag = BinaryContent.LoadObject<ISaveByteData>(dataReader);
                    else
                        this.DataBag = null;

                    // The design field is set directly, so OnDesignChanged is not called on load.
                    if (dataReader.ReadBoolean())
                        this.design = BinaryContent.LoadObject<UIElementDesign>(dataReader);
                    else
                        this.design = null;

                    ToolTipText = dataReader.ReadString();
                    break;
                // For an unknown version nothing after the version number is read.
                default:
                    Log.WarnInvalidVersion(GetType().Name, versionNumber, 1);
                    break;
            }
        }
#endregion Save/Load

#region Debug

        protected virtual string ShortControlInfo()
        {
            // An empty name is shown as "<Name>".
            return "'" + (Name.Length > 0 ? Name : "<Name>") + "', State='" + State + "'";
        }

        public override string ToString()
        {
            string simpleName = StringHelper.GetClassName(GetType());

            return simpleName + "(" + ShortControlInfo() + ")";
        }

        /// <summary>
        ///   Collects all the intersecting controls at the given cursor position.
        /// </summary>
        [Obsolete("Still needed ?")]
        internal List<BaseUIElement> GetIntersectingChildrenByPosition(Point absCursorPosition)
        {
            // Get all the controls which are interesting
            var intersectingList = new List<BaseUIElement>();
            for (int i = 0; i < Children.Count; i++)
            {
                // Get child controls.
                var currentlyUsedControl = Children[i];
                // Each child's hits are inserted at the front, so results from later children come
                // before those of earlier ones. Invisible state is not checked here.
                var childControlList = currentlyUsedControl.GetIntersectingChildrenByPosition(absCursorPosition);

                // Add child controls.
                intersectingList.InsertRange(0, childControlList);
            }

            // Add this control only if no child intersects.
            if (intersectingList.Count == 0)
            {
                // This element is listed only when no descendant intersects.
                if (DrawingArea.Intersects(absCursorPosition))
                    intersectingList.Add(this);
            }

            return intersectingList;
        }

        /// <summary>
        ///   Gets the child control at the given path. The path looks like: "child1.childOfChild1.childOfChildOfChild1.TargetLabel"
        /// </summary>
        /// <param name="path">Child control path.</param>
        /// <returns>Child control or null if the given paths doesn't exist.</returns>
        [Obsolete("Still needed ?")]
        public BaseUIElement GetChildByNamePath(string path)
        {
            // Path segments are separated by '.', so names containing a dot cannot be addressed.
            // Example: "a.b" finds child "a", then its child "b".
            BaseUIElement childControl = null;

            // Cut the path at the first part ( till we reach the first "." point.
            int dotIndex = path.IndexOf('.');
            if (dotIndex < 0)
            {
                // The loop does not stop at a match, so among siblings with the same name the last
                // one wins.
                for (int i = 0; i < Children.Count; i++)
                {
                    // No point -> matching name should be found.
                    if (Children[i].Name == path)
                        childControl = Children[i];
                }
            }
            else
            {
                // We are in the middle of the path to the desired control.
                string targetElementName = path.Remove(dotIndex);

                // Every sibling named like the segment is searched, and each result overwrites the
                // previous one even when it is null. Only the last such sibling decides the
                // result.
                for (int i = 0; i < Children.Count; i++)
                {
                    if (Children[i].Name == targetElementName)
                        childControl = Children[i].GetChildByNamePath(path.Substring(dotIndex + 1));
                }
            }

            return childControl;
        }

        /// <summary>
        ///   A Testingclass which is needed to perform tests.
        /// </summary>
        internal class Tests
        {
            #region Nested type: TestControl

            internal class TestControl : BaseUIElement
            {
                #region Properties

                /// <summary>
                /// Throws, so tests with TestControl must avoid anything that reads Design, such as
                /// drawing or locking the aspect ratio.
                /// </summary>
                protected override UIElementDesign FallbackDesign
                {
                    get { throw new NotSupportedException(); }
                }
                #endregion
            }

            #endregion Nested type: TestControl

            #region Public Methods

            /// <summary>
            /// These checks pin the enum order Invisible &lt; Disabled &lt; Enabled &lt; Hovered
            /// &lt; Pressed, which Update relies on through State &gt;= Enabled.
            /// </summary>
            public void ControlStates()
            {
                TestControl c1 = new TestControl() { State = ControlState.Invisible };
                Assert.True(c1.State < ControlState.Enabled);

                TestControl c2 = new TestControl() { State = ControlState.Disabled };
                Assert.True(c2.State < ControlState.Enabled);

                TestControl c3 = new TestControl() { State = ControlState.Enabled };
                Assert.True(c3.State <= ControlState.Enabled);

                TestControl c4 = new TestControl() { State = ControlState.Hovered };
                Assert.True(c4.State > ControlState.Enabled);
            }

            /// <summary>
            /// With a 0.2 x 0.2 size the half extents are 0.1. The position in LocalArea has no
            /// effect on any anchored offset.
            /// </summary>
            public void GetTopLeftOffset()
            {
                TestControl c1 = new TestControl() { LocalArea = new Rectangle(0.3f, 0.3f, 0.2f, 0.2f) };

                c1.AnchorPoint = AnchorType.Middle;
                Assert.Equal<Point>(c1.GetTopLeftOffset(), new Point(-0.1f, -0.1f));

                c1.AnchorPoint = AnchorType.TopLeft;
                Assert.Equal<Point>(c1.GetTopLeftOffset(), new Point(-0.2f, -0.2f));

                c1.AnchorPoint = AnchorType.Top;
                Assert.Equal<Point>(c1.GetTopLeftOffset(), new Point(-0.1f, -0.2f));

                c1.AnchorPoint = AnchorType.TopRight;
                Assert.Equal<Point>(c1.GetTopLeftOffset(), new Point(0, -0.2f));

                c1.AnchorPoint = AnchorType.Right;
                Assert.Equal<Point>(c1.GetTopLeftOffset(), new Point(0, -0.1f));

                c1.AnchorPoint = AnchorType.BottomRight;
                Assert.Equal<Point>(c1.GetTopLeftOffset(), new Point(0, 0));

                c1.AnchorPoint = AnchorType.Bottom;
                Assert.Equal<Point>(c1.GetTopLeftOffset(), new Point(-0.1f, 0));

                c1.AnchorPoint = AnchorType.BottomLeft;
                Assert.Equal<Point>(c1.GetTopLeftOffset(), new Point(-0.2f, 0));

                c1.AnchorPoint = AnchorType.Left;
                Assert.Equal<Point>(c1.GetTopLeftOffset(), new Point(-0.2f, -0.1f));
            }

            public void AnchorPoint()
            {
                TestControl c1 = new TestControl() { LocalArea = new Rectangle(0.3f, 0.3f, 0.2f, 0.2f) };
                c1.Update();
            }

            /// <summary>
            /// Pins BinaryWriter and MemoryStream behaviour: one written byte grows capacity to
            /// 256, and disposing the writer closes the stream while ToArray and GetBuffer still
            /// work.
            /// </summary>
            private void TestingStream()
            {
                MemoryStream ms = new MemoryStream();

                Assert.True(ms.CanRead);
                Assert.True(ms.CanWrite);

                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    Assert.True(ms.CanRead);
                    Assert.True(ms.CanWrite);
                    // Small amount writen
                    writer.Write(true);
                    Assert.NotEqual(ms.Capacity, 0);
                    Assert.NotEqual(ms.Capacity, ms.Length);
                    Assert.Equal(ms.Capacity, 256);
                    Assert.Equal(ms.Length, 1);
                }

                var bytesOld = ms.ToArray();
                Assert.Equal(bytesOld.Length, 1);

                var buffer = ms.GetBuffer();
                Assert.Equal(buffer.Length, 256);

                Assert.False(ms.CanRead);
                Assert.False(ms.CanWrite);
            }

            public void SaveAndLoad()
            {
                StringHelper.EndsWith("", "");
                // Old instance.
                TestControl c1 = new TestControl()
                    {
                        Name = "SaveAndLoad control",
                        LocalArea = new Rectangle(0.1f, 0.2f, 0.3f, 0.4f),
                        State = ControlState.Disabled,
                        AnchorPoint = AnchorType.Left,
                        DataBag = new DataContainer() { IntData = 5 },
                        ToolTipText = "Just an instance for the unit test"
                    };

                var savedData = c1.Save();

                // New instance.
                TestControl c2 = new TestControl();
                // c2 is fresh and Enabled, so the saved Disabled state is accepted by the State
                // setter.
                c2.Load(savedData);

                Assert.NotEqual(c1, c2);
                Assert.Equal(c2.Name, c1.Name);
                Assert.Equal(c2.LocalArea, c1.LocalArea);
                Assert.Equal(c2.State, c1.State);
                Assert.Equal(c2.AnchorPoint, c1.AnchorPoint);
                Assert.Equal(c2.DataBag, c1.DataBag);
                Assert.Equal(c2.ToolTipText, c1.ToolTipText);
            }

            /// <summary>
            ///   Tests finding child controls by their names.
            /// </summary>
            private void GetControl()
            {
                // The names differ in case and rely on the exact comparison in GetControl.
                TestControl parent = new TestControl() { Name = "Parent" };

                TestControl c1 = new TestControl() { Name = "ChildControl1" };
                parent.Add(c1);

                TestControl c2 = new TestControl() { Name = "childControl2" };
                parent.Add(c2);

                Assert.Equal(parent.GetControl("ChildControl1"), c1);
                Assert.Equal(parent.GetControl("childControl2"), c2);
                Assert.Equal(parent.GetControl("Parent"), parent);
                Assert.Null(parent.GetControl("Nothing"));
            }

            #endregion Public Methods
        }
#endregion Debug
    }
}
