/*
 * Slider keeps a value clamped to 0..1 and turns it into a thumb position inside the control, and
 * turns a click position back into a value. Writes to Value go through SetValue for clamping and
 * raise Changed only when the stored value moved by more than MathHelper.Epsilon. DrawControl maps
 * Value to a thumb offset along the active orientation, and OnPressed applies the inverse of that
 * mapping. The Orientation setter swaps the control's width and height and picks the matching
 * background as DefaultMaterial. The materials and SliderSize are written to and read from XML
 * only in instance mode.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Delta.UserInterface.Commands;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Delta.UserInterface.Controls
{
  /// <summary>
  /// A slider.
  /// </summary>
  [DisplayName("Slider")]
  [Android.Runtime.Preserve(AllMembers = true)]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class Slider : BaseControl
  {
    /// <summary>
    /// Relative size of a horizontal slider; switching Orientation to vertical swaps this to 0.02
    /// by 0.2.
    /// </summary>
    public static readonly Size DefaultSliderControlSize = new Size(0.2f, 0.02f);
    public static readonly Size DefaultSliderSize = new Size(0.02f, 0.02f);

    private const string HorizontalMaterialProperty = "HorizontalMaterial";
    private const string VerticalMaterialProperty = "VerticalMaterial";

    private const string SliderMaterialProperty = "SliderMaterial";
    private const string SliderSizeProperty = "SliderSize";

    /// <summary>
    /// Starting value set by the constructor, which places the thumb in the middle of the track.
    /// </summary>
    public const float DefaultValue = 0.5f;

    /// <summary>
    /// Raised when the slider value changes.
    /// </summary>
    public SliderChangedEvent Changed;

    /// <summary>
    /// Backing value, always kept in 0..1 by SetValue; writes that go straight through SetValue do
    /// not raise Changed.
    /// </summary>
    private float sliderValue;

    #region Properties
    /// <summary>
    /// Material to use as the horizontal slider background.
    /// </summary>
    [Browsable(true)]
    [Category("Material")]
    [DisplayName("Horizontal")]
    [Description("Horizontal material of the slider.")]
    public Material HorizontalMaterial { get; set; }

    /// <summary>
    /// Material to use as the vertical slider background.
    /// </summary>
    [Browsable(true)]
    [Category("Material")]
    [DisplayName("Vertical")]
    [Description("Vertical material of the slider.")]
    public Material VerticalMaterial { get; set; }

    [Browsable(true)]
    [Category("Slider")]
    [DisplayName("Material")]
    [Description("Material of the slider.")]
    /// <summary>
    /// Material to use as the slider.
    /// </summary>
    public Material SliderMaterial { get; set; }

    /// <summary>
    /// The slider value. Between 0 and 1.
    /// </summary>
    [Browsable(true)]
    [Category("Slider")]
    [DisplayName("Value")]
    [Description("Material of the slider.")]
    public float Value
    {
      get { return sliderValue; }
      set
      {
        // The old value is captured before clamping so the comparison below sees the stored
        // change; setting 1.5 while already at 1 clamps to 1 and raises nothing.
        float oldSliderValue = sliderValue;

        SetValue(value);

        if ((MathHelper.Abs(oldSliderValue - sliderValue) > MathHelper.Epsilon) && Changed != null)
          Changed(this, sliderValue, oldSliderValue);
      }
    }
    /// <summary>
    /// The slider size. Default is (0.02, 0.02).
    /// </summary>
    public Size SliderSize { get; set; }

    private OrientationType orientation;
    /// <summary>
    /// The orientation of the slider. Horizontal sliders go from left to right.
    /// Vertical sliders from bottom to top.
    /// </summary>
    [Browsable(true)]
    [Category("Slider")]
    [DisplayName("Orientation")]
    [Description("Slider orientation.")]
    public OrientationType Orientation
    {
      get { return orientation; }
      set
      {
        if (orientation != value)
        {
          orientation = value;
          // Width and height trade places so the track runs along the new axis, e.g. 0.2 by 0.02
          // becomes 0.02 by 0.2; assigning the current orientation again skips this, so the size
          // is never swapped twice.
          Size = new Size(Size.Height, Size.Width);

          // The background follows the orientation; if the chosen material is null,
          // DefaultMaterial becomes null as well.
          if (orientation == OrientationType.Horizontal)
            DefaultMaterial = HorizontalMaterial;
          else
            DefaultMaterial = VerticalMaterial;
        }
      }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    public Slider()
      : this(false)
    {
    }

    /// <summary>
    /// Constructor for the content pipeline.
    /// </summary>
    /// <param name="constructFromContent">Should always be false.</param>
    public Slider(bool constructFromContent)
      : base(constructFromContent)
    {
      HorizontalMaterial = new Material("DefaultSliderBackground");
      VerticalMaterial = new Material("DefaultVerticalSliderBackground");
      DefaultMaterial = HorizontalMaterial;
      SliderMaterial = new Material("DefaultSlider");
      sliderValue = DefaultValue;
      Size = DefaultSliderControlSize;
      SliderSize = DefaultSliderSize;
      // The field is set rather than the property so that the Size assigned above is not swapped.
      orientation = Delta.UserInterface.LayoutProperties.OrientationType.Horizontal;
      KeepFocus = true;
    }
    #endregion

    /// <summary>
    /// Clamps without raising Changed, e.g. 1.3 is stored as 1 and -0.2 as 0; the Value setter
    /// wraps this call to compare the old and new values.
    /// </summary>
    public void SetValue(float value)
    {
      sliderValue = MathHelper.Clamp(value, 0.0f, 1.0f);
    }

    protected override void DrawControl()
    {
      base.DrawControl();

      if (SliderMaterial != null)
      {
        float offsetX, offsetY;
        // The thumb starts centred on both axes; the branch below replaces only the coordinate
        // along the slider's axis.
        offsetX = DrawArea.Size.WidthHalf - SliderSize.WidthHalf;
        offsetY = DrawArea.Size.HeightHalf - SliderSize.HeightHalf;

        if (Orientation == OrientationType.Horizontal)
        {
          // The thumb's left edge travels over the track length minus the thumb width. With width
          // 0.2, thumb 0.02 and Value 0.5, the offset is 0.09, so the thumb spans 0.09 to 0.11 and
          // stays inside the track.
          offsetX = (DrawArea.Size.Width - SliderSize.Width) * Value;
          SliderMaterial.Rotation = 0.0f;
        }
        else
        {
          if (Orientation == OrientationType.Vertical)
          {
            offsetY = (DrawArea.Size.Height - SliderSize.Height) * Value;
            // The vertical thumb is drawn rotated by 270, and its offset is measured from
            // DrawArea's top-left along Y.
            SliderMaterial.Rotation = 270.0f;
          }
        }

        SliderMaterial.Draw(new Rectangle(DrawArea.TopLeft + new Point(offsetX, offsetY), new Size(SliderSize.Width, SliderSize.Height)), ClipArea);
      }
    }

    /// <summary>
    /// Get all assets that needs to be preloaded.
    /// </summary>
    /// <param name="data">Struct where filenames for preloading goes into.</param>
    public override void GetPreloadData(Delta.Utilities.Helpers.Preloading.BasePreloadData data)
    {
      base.GetPreloadData(data);

      // Each non-null material is registered by name for preloading.
      if (HorizontalMaterial != null)
        data.AddUIMaterial(HorizontalMaterial.Name);
      if (VerticalMaterial != null)
        data.AddUIMaterial(VerticalMaterial.Name);
      if (SliderMaterial != null)
        data.AddUIMaterial(SliderMaterial.Name);
    }

    protected override void OnPressed(Point screenPosition)
    {
      base.OnPressed(screenPosition);

      // Click position relative to the control's top-left corner.
      Point controlClickPosition = screenPosition - DrawArea.TopLeft;
      if (Orientation == OrientationType.Horizontal)
      {
        float xPos = controlClickPosition.X;
        // The clamp keeps the thumb centre at least half a thumb from either end, so a click near
        // or past an end snaps to 0 or 1.
        if (xPos < SliderSize.WidthHalf)
          xPos = SliderSize.WidthHalf;
        else
        {
          if (xPos > DrawArea.Size.Width - SliderSize.WidthHalf)
            xPos = DrawArea.Size.Width - SliderSize.WidthHalf;
        }

        // This is the inverse of the draw mapping and puts the thumb centre under the click. With
        // width 0.2, thumb 0.02 and a click at 0.11, the value is (0.11 - 0.01) / 0.18 ≈ 0.556,
        // which draws at offset 0.1 with its centre at 0.11. Assigning Value raises Changed if the
        // value moved.
        Value = (xPos - SliderSize.WidthHalf) / (DrawArea.Size.Width - SliderSize.Width);
      }
      else
      {
        if (Orientation == OrientationType.Vertical)
        {
          float yPos = controlClickPosition.Y;
          if (yPos < SliderSize.HeightHalf)
            yPos = SliderSize.HeightHalf;
          else
          {
            if (yPos > DrawArea.Size.Height - SliderSize.HeightHalf)
              yPos = DrawArea.Size.Height - SliderSize.HeightHalf;
          }

          // Same mapping along Y for a vertical slider.
          Value = (yPos - SliderSize.HeightHalf) / (DrawArea.Size.Height - SliderSize.Height);
        }
      }
    }

    /// <summary>
    /// Method that allow for changing input handling of superclass
    /// </summary>
    /// <param name="childControl">Child that wants to handle the InputCommand</param>
    /// <param name="command">The input command from the superior BaseControl</param>
    /// <param name="handledChild">Child handled, else null</param>
    /// <returns>True if handled, false else</returns>
    protected override bool OnHandleInputCommand(BaseControl childControl, InputCommand command, BaseControl handledChild = null)
    {
      // Drag and DragStart are rewritten to Move before the base handles the command. The original
      // state is restored only when the base reports the command as unhandled, so a handled
      // command leaves with State set to Move. The initial Drag is only a placeholder, read only
      // when isDrag is set.
      bool isDrag = false;
      InputState oldInputState = InputState.Drag;
      if (command.State == InputState.Drag || command.State == InputState.DragStart)
      {
        oldInputState = command.State;
        command.State = InputState.Move;
        isDrag = true;
      }
      bool result = base.OnHandleInputCommand(childControl, command, handledChild);
      if (isDrag && !result)
      {
        command.State = oldInputState;
      }
      return result;
    }

    #region File handling
    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
      XmlNode sliderNode = base.SaveToXml(parentNode, info);

      // Outside instance mode only the base data is written.
      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        // Each material is written as a list of zero or one entries, so a null material saves as
        // an empty list and loads back as null.
        IList<Material> horizontalMaterials = new List<Material>();
        if (HorizontalMaterial != null)
        {
          horizontalMaterials.Add(HorizontalMaterial);
        }
        info.ListToXml(sliderNode, HorizontalMaterialProperty, horizontalMaterials);

        IList<Material> verticalMaterials = new List<Material>();
        if (VerticalMaterial != null)
        {
          verticalMaterials.Add(VerticalMaterial);
        }
        info.ListToXml(sliderNode, VerticalMaterialProperty, verticalMaterials);

        // SliderSize is stored in its string form and parsed back with Size.FromString on load.
        sliderNode.AddAttribute(SliderSizeProperty, SliderSize.ToString());

        IList<Material> sliderMaterials = new List<Material>();
        if (SliderMaterial != null)
        {
          sliderMaterials.Add(SliderMaterial);
        }
        info.ListToXml(sliderNode, SliderMaterialProperty, sliderMaterials);
      }

      return sliderNode;
    }

    public override void LoadFromXml(XmlNode node, XmlInfo info)
    {
      base.LoadFromXml(node, info);

      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        // Only the first entry is used, and an empty list clears the material.
        IList<Material> horizontalMaterials = info.ListFromXml<Material>(node, HorizontalMaterialProperty);
        if (horizontalMaterials.Count > 0)
        {
          this.HorizontalMaterial = horizontalMaterials[0];
        }
        else
        {
          this.HorizontalMaterial = null;
        }

        IList<Material> verticalMaterials = info.ListFromXml<Material>(node, VerticalMaterialProperty);
        if (verticalMaterials.Count > 0)
        {
          this.VerticalMaterial = verticalMaterials[0];
        }
        else
        {
          this.VerticalMaterial = null;
        }

        SliderSize = Size.FromString(node.GetAttribute(SliderSizeProperty, false));

        IList<Material> sliderMaterials = info.ListFromXml<Material>(node, SliderMaterialProperty);
        if (sliderMaterials.Count > 0)
        {
          this.SliderMaterial = sliderMaterials[0];
        }
        else
        {
          this.SliderMaterial = null;
        }
      }
    }
    #endregion
  }
}
