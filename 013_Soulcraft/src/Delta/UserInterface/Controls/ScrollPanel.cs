using Delta.Utilities.Xml;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Base;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Materials;



namespace Delta.UserInterface.Controls
{
  /// <summary>
  /// A scrollable stack panel that can be scrolled to close the gap
  /// between the border and the child elements
  /// </summary>
  [HideFromEditor]
  [global::Android.Runtime.Preserve(AllMembers = true)]
  internal class ScrollPanel : Groups.RadioGroup
  {
    /// <summary>
    /// Axis the panel scrolls along; the constructor sets it to Horizontal and the child alignment
    /// follows from that value.
    /// </summary>
    public OrientationType scrollingOrientation;
    public float MaxElementPosition;

    internal bool ForcePanelUpdate;

    /// <summary>
    /// Current clamped scroll value.
    /// </summary>
    public float ClampedScrollValue;

    /// <summary>
    /// Offset of the content.
    /// </summary>
    public float ScrollValue
    {
      get
      {
        return lastOffset;
      }
      set
      {
        // ForcePanelUpdate lets an unchanged value still rewrite child margins; it is cleared as
        // soon as it is used.
        if (lastOffset != value || ForcePanelUpdate)
        {
          ForcePanelUpdate = false;
          // Children get the new offset; lastOffset is assigned after this loop.
          ForEachElement((child) =>
          {
            child.dirtyFlag = true;
            if (scrollingOrientation == OrientationType.Vertical)
            {
              // Vertical scrolling writes the offset into each child's bottom margin and keeps the
              // other three sides.
              child.Margin = new Margin(child.Margin.Left, child.Margin.Top, child.Margin.Right, value);
            }
            else
            {
              // Horizontal scrolling writes the offset into each child's right margin.
              child.Margin = new Margin(child.Margin.Left, child.Margin.Top, value, child.Margin.Bottom);
            }
            return true;
          }, false, false);

          // Each touched child is marked dirty, while the panel's own flag is cleared so it does
          // not run its own layout pass in response.
          dirtyFlag = false;
          lastOffset = value;
        }

      }
    }

    private float lastOffset;

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    public ScrollPanel()
      : this(false)
    {
    }
    /// <summary>
    /// Constructor for the content pipeline.
    /// </summary>
    /// <param name="constructFromContent"></param>
    public ScrollPanel(bool constructFromContent)
      : base(constructFromContent)
    {
      scrollingOrientation = OrientationType.Horizontal;
      ChildAlignment = scrollingOrientation == OrientationType.Vertical ? StackPanelChildAlignment.Top : StackPanelChildAlignment.Bottom;
      ChildDistribution = StackPanelChildDistribution.Compact;
      lastOffset = 0.0f;
      HandleInput = true;
      AutoResizePanel = false;
      KeepPressedFocus = false;
    }
    #endregion

    /// <summary>
    /// Remove all elements from the group.
    /// </summary>
    public override void RemoveAll()
    {
      base.RemoveAll();
    }

    /// <summary>
    /// Converts a screen click position to the scroll position offset.
    /// </summary>
    /// <param name="position">The screen position.</param>
    /// <returns>Scroll value.</returns>
    public float ScreenToScrollValue(Point position)
    {
      float value = 0.0f;

      if (scrollingOrientation == OrientationType.Vertical)
      {
        // Scroll space is screen space shifted by the current offset, e.g. Y 0.3 with offset 0.1
        // gives 0.4.
        value = position.Y + lastOffset;
      }
      else
      {
        value = position.X + lastOffset;
      }

      return value;
    }

    protected internal override void HandleDirtyFlag()
    {
      base.HandleDirtyFlag();

      Size maxMargin = Size.Zero;
      var childSize = Size.Zero;
      // Finds the child with the largest left and top margin and records that child's size, which
      // gives the far edge of the content.
      ForEachElement((child) =>
      {
        if (child.Margin.Left > maxMargin.Width)
        {
          maxMargin.Width = child.Margin.Left;
          childSize.Width = child.DrawArea.Width;
        }
        if (child.Margin.Top > maxMargin.Height)
        {
          maxMargin.Height = child.Margin.Top;
          childSize.Height = child.DrawArea.Height;
        }
        return true;
      }, false, false);

      if (scrollingOrientation == OrientationType.Vertical)
      {
        // With no child past a margin of 1, the clamped scroll value stands in as the limit.
        if (maxMargin.Height < 1.0f)
          MaxElementPosition = ClampedScrollValue;
        else
          MaxElementPosition = maxMargin.Height + childSize.Height;
      }
      else
      {
        if (maxMargin.Width < 1.0f)
          MaxElementPosition = ClampedScrollValue;
        else
          MaxElementPosition = maxMargin.Width + childSize.Width;
      }

      // Keeps the stored offset within the content extent after a layout change.
      if (lastOffset > MaxElementPosition)
        lastOffset = MaxElementPosition;


      // Trims one unit from any extent above 1, e.g. 5.5 becomes 4.5.
      if (MaxElementPosition > 1.0f)
        MaxElementPosition -= 1;
    }
  }
}
