/*
 * StackPanel places its visible children in a row or a column by writing each child's Left and Top
 * margins. Changing the alignment, the distribution or the pixel margin, or adding a child, sets
 * dirtyFlag. HandleDirtyFlag then calls each child's HandleDirtyFlag, sums the visible children's
 * sizes and positions them. In Compact mode they are spaced by an even share of the free space;
 * otherwise they are packed by their own sizes with ChildMargin between them. GetMaximumChildSize
 * splits the free extent among stretching children, caches that result by child-key count, and can
 * grow the panel when AutoResizePanel is on. Alignment, distribution and ChildMargin are saved to
 * XML in instance mode.
 */
using System;
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using System.Collections.Generic;
using Delta.Utilities.Helpers.Preloading;
using System.IO;
using System.ComponentModel;
using System.Globalization;

namespace Delta.UserInterface.Controls
{
  /// <summary>
  /// Panel that arranges its child elements in a row or a column.
  /// </summary>
  [global::Android.Runtime.Preserve(AllMembers = true)]
  public class StackPanel : Panel
  {
    private const string ChildAlignmentProperty = "ChildAlignment";
    private const string ChildDistributionProperty = "ChildDistribution";
    private const string ChildMarginProperty = "ChildMargin";

    private StackPanelChildAlignment childAlignment;
    private StackPanelChildDistribution childDistribution;

    /// <summary>
    /// Alingment for the elements added.
    /// </summary>
    [Browsable(true)]
    [Category("Stack Panel")]
    [DisplayName("Child Alignment")]
    [Description("Alingment for the added children.")]
    public StackPanelChildAlignment ChildAlignment
    {
      get { return childAlignment; }
      set
      {
        if (childAlignment != value)
        {
          childAlignment = value;
          dirtyFlag = true;
        }
      }
    }

    /// <summary>
    /// How the child elements will be distributed.
    /// </summary>
    [Browsable(true)]
    [Category("Stack Panel")]
    [DisplayName("Child Distribution")]
    [Description("How the child elements will be distributed.")]
    public StackPanelChildDistribution ChildDistribution
    {
      get { return childDistribution; }
      set
      {
        if (childDistribution != value)
        {
          childDistribution = value;
          dirtyFlag = true;
        }
      }
    }

    /// <summary>
    /// Whether the panel shall automatically change size to match
    /// the summed width/height for its children.       
    /// </summary>
    [Browsable(true)]
    [Category("Stack Panel")]
    [DisplayName("Auto Resize Panel")]
    [Description("The panel will automatically scale with the sizes of the child elements.")]
    public bool AutoResizePanel { get; set; }

    /// <summary>
    /// Margin for the child elements in design pixels.
    /// </summary>
    [Browsable(true)]
    [Category("Stack Panel")]
    [DisplayName("Child Margin")]
    [Description("The margin between the arranged elements.")]
    public float PixelChildMargin
    {
      get
      {
        // Converts between the relative ChildMargin and design pixels through DesignWidth; e.g.
        // ChildMargin 0.01 with a DesignWidth of 1000 reads as 10 pixels.
        return ChildMargin * DesignWidth;
      }
      set
      {
        // Only this setter marks the layout dirty; assigning ChildMargin directly does not.
        ChildMargin = value / DesignWidth;
        dirtyFlag = true;
      }
    }

    /// <summary>
    /// Relative child margin.
    /// </summary>
    [Browsable(false)]
    public float ChildMargin { get; set; }

    /// <summary>
    /// Cached share per stretching child. It is valid while cachedChildNum matches the number of
    /// child keys, and HandleDirtyFlag resets cachedChildNum to 0 to force a recount.
    /// </summary>
    private Size cachedChildSize;
    private int cachedChildNum;

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    public StackPanel()
      : this(false)
    {
    }

    public StackPanel(bool constructFromContent)
      : base(constructFromContent)
    {
      // These are set through the properties, so dirtyFlag is raised when they differ from the
      // fields' default values.
      ChildAlignment = StackPanelChildAlignment.Left;
      ChildDistribution = StackPanelChildDistribution.Compact;
      Size = new Size(0.5f, 0.5f);
      // Seeds the cache with the initial draw size; it is returned only once cachedChildNum
      // matches a non-zero key count.
      cachedChildSize = DrawArea.Size;
      Margin = new Margin(0, 0, 0, 0);
      AutoResizePanel = true;
      cachedChildNum = 0;
      ChildMargin = 0;
    }

    public override void Add(BaseElement element, bool checkIdentifier)
    {
      base.Add(element, checkIdentifier);
      // A new child changes the layout, so the next HandleDirtyFlag repositions all children.
      dirtyFlag = true;
    }

    /// <summary>
    /// Returns the maxmimum size of all children.
    /// </summary>
    /// <returns>The size.</returns>
    protected override Size GetMaximumChildSize()
    {
      // With no child keys, the base implementation supplies the result.
      if (children.Keys.Count == 0)
        return base.GetMaximumChildSize();

      // The cache depends only on the number of child keys. Changes in visibility or child size at
      // the same count return the old result until HandleDirtyFlag clears cachedChildNum.
      if (cachedChildNum == children.Keys.Count)
        return cachedChildSize;

      //get active children
      int numChildElementsWidth = 0;
      int numChildElementsHeight = 0;
      float summedChildWidth = 0.0f;
      float summedChildHeight = 0.0f;
      foreach (List<BaseElement> chlds in children.Values)
      {
        if (chlds != null)
        {
          foreach (BaseElement child in chlds)
          {
            if (child.Visible)
            {
              // For row alignments (neither Top nor Bottom), fixed-width children add to the
              // summed width, and stretching ones are counted so they can share what remains; the
              // next block does the same with heights for column alignments.
              if (childAlignment != StackPanelChildAlignment.Top &&
                      childAlignment != StackPanelChildAlignment.Bottom)
              {
                if (child.HorizontalAlignment == HorizontalAlignmentType.Strech)
                  numChildElementsWidth++;
                else
                  summedChildWidth += child.DrawArea.Width;
              }

              if (childAlignment != StackPanelChildAlignment.Left &&
                      childAlignment != StackPanelChildAlignment.Right)
              {
                if (child.VerticalAlignment == VerticalAlignmentType.Strech)
                  numChildElementsHeight++;
                else
                  summedChildHeight += child.DrawArea.Height;
              }
            }
          }
        }
      }

      // A minimum of one share avoids division by zero when no child stretches; the share is then
      // the whole free extent.
      if (numChildElementsWidth == 0)
        numChildElementsWidth = 1;
      if (numChildElementsHeight == 0)
        numChildElementsHeight = 1;
      // Example: a panel width of 1.0 with two fixed children of 0.3 and one stretching child
      // gives (1.0 - 0.6) / 1 = 0.4.
      float childEqualWidth = (DrawArea.Size.Width - summedChildWidth) / numChildElementsWidth;
      float childEqualHeight = (DrawArea.Size.Height - summedChildHeight) / numChildElementsHeight;
      if (AutoResizePanel)
      {
        // When fixed children fill or overflow the panel, the width grows to exactly their sum
        // (Width + (sum - Width)), and each stretching child gets sum / count. Without
        // AutoResizePanel, a zero or negative share is returned unchanged.
        if (childEqualWidth <= 0)
        {
          DrawArea = new Rectangle(DrawArea.X, DrawArea.Y, DrawArea.Width + (summedChildWidth - DrawArea.Size.Width), DrawArea.Height);
          childEqualWidth = summedChildWidth / numChildElementsWidth;
        }
        if (childEqualHeight <= 0)
        {
          DrawArea = new Rectangle(DrawArea.X, DrawArea.Y, DrawArea.Width, DrawArea.Height + (summedChildHeight - DrawArea.Size.Height));
          childEqualHeight = summedChildHeight / numChildElementsHeight;
        }
      }
      cachedChildSize.Width = childEqualWidth;
      cachedChildSize.Height = childEqualHeight;
      cachedChildNum = children.Keys.Count;
      return cachedChildSize;
    }

    protected internal override void HandleDirtyFlag()
    {
      base.HandleDirtyFlag();

      float summedChildWidth = 0.0f;
      float summedChildHeight = 0.0f;
      int numChildElements = 0;
      // Resetting the count invalidates the GetMaximumChildSize cache, so the call further down
      // recomputes it.
      cachedChildNum = 0;
      ForEachElement((BaseElement child) =>
      {
        // Children update their own layout first so the DrawArea sizes summed here are current;
        // hidden children are updated but take no space.
        child.HandleDirtyFlag();
        if (child.Visible)
        {
          summedChildWidth += child.DrawArea.Width;
          summedChildHeight += child.DrawArea.Height;
          numChildElements++;
        }
        return true;
      }
      );

      //we have no children whose dimension we need to calculate
      if (numChildElements == 0)
        return;

      float startX = 0.0f;
      float startY = 0.0f;
      // Compact spacing splits the free space into n+1 equal gaps and is never negative. For width
      // 1.0 and three children 0.2 wide, mX = 0.4 / 4 = 0.1 and stepX = 0.6 / 3 + 0.1 = 0.3, which
      // places them at 0.1, 0.4 and 0.7. The step uses the average width, so children of unequal
      // width are spaced by that average.
      float mX = childDistribution == StackPanelChildDistribution.Compact ? Math.Max(0.0f, (this.DrawArea.Width - summedChildWidth) / ((float)numChildElements + 1.0f)) : 0.0f;
      float stepX = summedChildWidth / (float)numChildElements + mX;
      float mY = childDistribution == StackPanelChildDistribution.Compact ? Math.Max(0.0f, (this.DrawArea.Height - summedChildHeight) / ((float)numChildElements + 1.0f)) : 0.0f;
      float stepY = summedChildHeight / (float)numChildElements + mY;

      // Each alignment fixes the start on its own axis and zeroes the step on the other, so
      // children never advance across the stacking axis.
      switch (ChildAlignment)
      {
        case StackPanelChildAlignment.Left:
          startX = mX + ChildMargin;
          startY = 0;
          stepY = 0;
          break;
        case StackPanelChildAlignment.Right:
          // Compact right alignment starts at the panel width minus the summed widths and
          // ChildMargin; the other distribution starts the same way as Left.
          if (ChildDistribution == StackPanelChildDistribution.Compact)
            startX = DrawArea.Width - summedChildWidth - ChildMargin;
          else
            startX = mX + ChildMargin;
          startY = 0;
          stepY = 0;
          break;
        case StackPanelChildAlignment.Top:
          startX = 0;
          startY = mY + ChildMargin;
          stepX = 0;
          break;
        case StackPanelChildAlignment.Bottom:
          if (ChildDistribution == StackPanelChildDistribution.Compact)
            startY = DrawArea.Height - summedChildHeight - ChildMargin;
          else
            startY = mY + ChildMargin;
          startX = 0;
          stepX = 0;
          break;
      }

      // Because cachedChildNum was reset above, this recomputes the share and, with
      // AutoResizePanel, may grow DrawArea; the start and step values were already taken from the
      // size before any growth.
      Size maxChildSize = GetMaximumChildSize();
      int childIndex = 0;
      float childXOffset = 0, childYOffset = 0;
      ForEachElement((BaseElement child) =>
      {
        if (child.Visible)
        {
          float appliedStepX = 0;
          float appliedStepY = 0;
          // In Compact mode a child advances by the shared step unless it stretches or the step
          // lies on the cross axis. When the applied step is 0, the lines below advance by the
          // child's own size divided by ScaleOrientationFactor plus ChildMargin, still only along
          // the stacking axis.
          if (childDistribution == StackPanelChildDistribution.Compact)
          {
            appliedStepX = child.HorizontalAlignment == HorizontalAlignmentType.Strech ||
                ChildAlignment == StackPanelChildAlignment.Bottom || ChildAlignment == StackPanelChildAlignment.Top ? 0 : stepX;

            appliedStepY = child.VerticalAlignment == VerticalAlignmentType.Strech ||
                ChildAlignment == StackPanelChildAlignment.Left || ChildAlignment == StackPanelChildAlignment.Right ? 0 : stepY;
          }

          // Only Left and Top are written and Right and Bottom are kept, so offsets stored there,
          // such as ScrollPanel's scroll value, survive this layout.
          child.Margin = new Margin() { Left = startX + childXOffset, Right = child.Margin.Right, Top = startY + childYOffset, Bottom = child.Margin.Bottom };
          childXOffset += (appliedStepX > 0 ? appliedStepX : ChildAlignment == StackPanelChildAlignment.Bottom || ChildAlignment == StackPanelChildAlignment.Top ? 0 : (child.DrawArea.Width / child.ScaleOrientationFactor) + ChildMargin);
          childYOffset += (appliedStepY > 0 ? appliedStepY : ChildAlignment == StackPanelChildAlignment.Left || ChildAlignment == StackPanelChildAlignment.Right ? 0 : (child.DrawArea.Height / child.ScaleOrientationFactor) + ChildMargin);
          childIndex++;
        }
        return true;
      }
      );
    }
    #endregion

    #region File Handling methods

    /// <summary>
    /// Saves the stack panel to an xml node
    /// </summary>
    /// <param name="parentNode">The parent node of the stack panel node</param>
    /// <param name="info">Load and save settings</param>
    /// <returns>the saved node</returns>
    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
      XmlNode thisNode = base.SaveToXml(parentNode, info);

      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        // Enums are saved as invariant integers and parsed back the same way, so renumbering the
        // enums would change what existing files load as.
        thisNode.AddAttribute(ChildAlignmentProperty, ((int)ChildAlignment).ToString(NumberFormatInfo.InvariantInfo));
        thisNode.AddAttribute(ChildDistributionProperty, ((int)ChildDistribution).ToString(NumberFormatInfo.InvariantInfo));
        thisNode.AddAttribute(ChildMarginProperty, ChildMargin.ToString(NumberFormatInfo.InvariantInfo));
      }

      return thisNode;
    }

    /// <summary>
    /// Load stack panel data from an xml node
    /// </summary>
    /// <param name="node">The node to load from</param>
    /// <param name="info">Load and save settings</param>
    public override void LoadFromXml(XmlNode node, XmlInfo info)
    {
      base.LoadFromXml(node, info);

      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        ChildAlignment = (StackPanelChildAlignment)int.Parse(node.GetAttribute(ChildAlignmentProperty, false), NumberFormatInfo.InvariantInfo);

        ChildDistribution = (StackPanelChildDistribution)int.Parse(node.GetAttribute(ChildDistributionProperty, false), NumberFormatInfo.InvariantInfo);

        // ChildMargin is read only when info.CheckVersion(6) passes; otherwise it keeps its
        // current value.
        if (info.CheckVersion(6))
        {
          ChildMargin = float.Parse(node.GetAttribute(ChildMarginProperty, false), CultureInfo.InvariantCulture);
        }
      }
    }

    #endregion
  }
}
