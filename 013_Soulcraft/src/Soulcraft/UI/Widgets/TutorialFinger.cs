/*
 * Moves an animated hand picture to point at a UI element or a fixed position, either resting on
 * it with a pulsing scale or circling around it. Point and Circle only record the target, the
 * alignment and the mode. Tick recomputes the position from the element's current draw area on
 * every tick, so the finger follows the element when it moves. Stop clears both modes, hides the
 * finger and resets the element's scale.
 */
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.UI.Widgets
{
  public class TutorialFinger : Panel
  {
    public static readonly Size SoulcraftMenuTutorialFingerOffset = new Size(0.4f, 0.0f);
    private static readonly Point FingerOffset = new Point(0.06347656f, 0.0390625f);
    private bool onPoint;
    private bool onCircle;
    private BaseElement pointElement;
    private HorizontalAlignmentType horizontalAlignment;
    private VerticalAlignmentType verticalAlignment;
    private float radius;
    private bool dynamicRadius;
    private Point originPosition;
    private Size percentageOffset;

    /// <summary>
    /// True while the finger is either pointing or circling.
    /// </summary>
    public bool Active
    {
      get
      {
        if (!this.onCircle)
          return this.onPoint;
        return true;
      }
    }

    public bool OnCircle => this.onCircle;

    public bool OnPoint => this.onPoint;

    public TutorialFinger()
      : base(false)
    {
      this.Dynamic = true;
      this.DefaultMaterial = new Material("TutorialHand");
      this.PixelSize = new Size(119f, 207f);
      this.pointElement = null;
      this.horizontalAlignment = HorizontalAlignmentType.Center;
      this.verticalAlignment = VerticalAlignmentType.Center;
      this.onCircle = false;
      this.onPoint = false;
      this.radius = 0.0f;
      this.dynamicRadius = false;
      this.originPosition = new Point();
    }

    public void Circle(BaseElement circleElement)
    {
      // The inner overload resets dynamicRadius to false, so it is set to true only after that
      // call. The radius is then recomputed from the element's size on every tick.
      this.Circle(circleElement, -1f);
      this.dynamicRadius = true;
    }

    public void Circle(BaseElement circleElement, float radius)
    {
      this.dynamicRadius = false;
      this.radius = radius;
      this.onCircle = true;
      // Point sets onPoint, and the next line clears it again, so circling gets no pulsing scale.
      this.Point(circleElement, HorizontalAlignmentType.Center, VerticalAlignmentType.Center);
      this.onPoint = false;
    }

    public void Circle(Point originPosition, float radius)
    {
      this.dynamicRadius = false;
      this.radius = radius;
      this.onCircle = true;
      this.pointElement = null;
      this.Point(originPosition);
      this.onPoint = false;
    }

    public void Point(BaseElement pointElement)
    {
      this.Point(pointElement, HorizontalAlignmentType.Center, VerticalAlignmentType.Center, Size.Zero);
    }

    public void Point(
      BaseElement pointElement,
      HorizontalAlignmentType horizontalAlignment,
      VerticalAlignmentType verticalAlignment)
    {
      this.Point(pointElement, horizontalAlignment, verticalAlignment, Size.Zero);
    }

    public void Point(
      BaseElement pointElement,
      HorizontalAlignmentType horizontalAlignment,
      VerticalAlignmentType verticalAlignment,
      Size percentageOffset)
    {
      this.pointElement = pointElement;
      this.percentageOffset = percentageOffset;
      Point topLeft = pointElement.DrawArea.TopLeft;
      this.horizontalAlignment = horizontalAlignment;
      this.verticalAlignment = verticalAlignment;
      this.Point(pointElement.DrawArea.TopLeft);
      this.onPoint = true;
      this.Visible = true;
    }

    /// <summary>
    /// Only stores the position; Tick uses it whenever no element is set.
    /// </summary>
    public void Point(Point position) => this.originPosition = position;

    protected override void Tick()
    {
      base.Tick();
      Point position = this.originPosition;
      if (this.pointElement != null)
      {
        // These defaults apply to left and top alignment: the offset is a fraction of the
        // element's size, measured from its top-left corner.
        float x = this.pointElement.DrawArea.Left + this.percentageOffset.Width * this.pointElement.DrawArea.Width;
        float y = this.pointElement.DrawArea.Top + this.percentageOffset.Height * this.pointElement.DrawArea.Height;
        switch (this.horizontalAlignment)
        {
          case HorizontalAlignmentType.Right:
            // Right and bottom alignment measure the same fraction back from the far edge, and
            // centre alignment ignores the offset. Example: with left 0.2, width 0.1 and offset
            // 0.5, left alignment gives x = 0.25, and right alignment gives 0.3 - 0.05 = 0.25.
            x = this.pointElement.DrawArea.Right - this.percentageOffset.Width * this.pointElement.DrawArea.Width;
            break;
          case HorizontalAlignmentType.Center:
            x = this.pointElement.DrawArea.Center.X;
            break;
        }
        switch (this.verticalAlignment)
        {
          case VerticalAlignmentType.Bottom:
            y = this.pointElement.DrawArea.Bottom - this.percentageOffset.Height * this.pointElement.DrawArea.Height;
            break;
          case VerticalAlignmentType.Center:
            y = this.pointElement.DrawArea.Center.Y;
            break;
        }
        position = new Point(x, y);
      }
      if (this.onCircle)
      {
        // The radius is half the element's diagonal: a 0.3 by 0.4 area has a diagonal of 0.5,
        // which gives a radius of 0.25.
        if (this.radius < 0.0f || this.dynamicRadius)
        {
          if (this.pointElement != null)
            this.radius = new Point(this.pointElement.DrawArea.Size.Width, this.pointElement.DrawArea.Size.Height).Length * 0.5f;
        }
        // The position on the circle advances with the elapsed milliseconds divided by 15.
        Point circlePosition = Delta.Utilities.Datatypes.Point.GetUnitCirclePosition(BralaVan.Time.Milliseconds / 15L);
        position += circlePosition * this.radius;
      }
      // The margin is the target position shifted by the fixed FingerOffset and made relative to
      // the top-left corner of the screen area.
      float marginLeft = position.X - TutorialFinger.FingerOffset.X - BralaVan.Screen.Area.Left;
      float marginTop = position.Y - TutorialFinger.FingerOffset.Y - BralaVan.Screen.Area.Top;
      this.Margin = new Margin(marginLeft, marginTop, 0.0f, 0.0f);
      if (!this.onPoint)
        return;
      // The sine term maps to the range 0 to 1, so the scale swings between 0.8 and 1.0; a sine of
      // 0 gives 0.9.
      this.Scale = (MathHelper.Sin(BralaVan.Time.Milliseconds / 2L) + 1f) * 0.5f * 0.2f + 0.8f;
    }

    public void Stop()
    {
      this.onPoint = false;
      this.onCircle = false;
      if (this.pointElement != null)
        this.pointElement.Scale = 1f;
      this.pointElement = null;
      this.Visible = false;
    }
  }
}
