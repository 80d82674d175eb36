/*
 * Game button built on the engine button. It starts with four background materials and a font, and
 * keeps every background material on one render layer with the text one layer above. Clicking
 * plays a named sound. When Notify is set and the button is not hovered, a small "NewStuff" marker
 * is drawn in its top-right corner. Preload warms its materials, font and click sound before
 * display. SaveToXml and LoadFromXml store the editable settings as XML attributes, but only in
 * FullMode.
 */
using Delta.InputSystem;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.I18n;
using Soulcraft.UI.Labels;
using System;
using System.Globalization;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Also serves as the base class for the themed buttons and ValueButton, which replace
    /// LocalArea and the design materials after this constructor has run.
    /// </summary>
    public class Button : Delta.Scenes.UserInterfaces.Controls.Button, IUIElement, IXmlSavable
    {
        #region Fields
        /// <summary>
        /// Used both as the default Identifier and as the XML element name that SaveToXml passes to
        /// info.SaveToXml.
        /// </summary>
        public const string ButtonKeyword = "Button";
        /// <summary>
        /// XML attribute names shared by SaveToXml and LoadFromXml; renaming one makes attributes
        /// already saved under the old name unreadable.
        /// </summary>
        private const string IdentifierProperty = "Identifier",
                             LayerProperty = "Layer",
                             VisibilityLayerProperty = "VisibilityLayer",
                             ClickSoundNameProperty = "ClickSoundName",
                             I18nIdentifierProperty = "I18nIdentifier",
                             PositionProperty = "Position",
                             SizeProperty = "Size";

        /// <summary>
        /// Layer of all background materials; the font is built one layer higher so text draws over
        /// the background.
        /// </summary>
        private RenderLayer drawLayer;
        private string i18nIdentifier;
        /// <summary>
        /// Backing value for the read-only Notify, which DrawControl checks before drawing the
        /// marker and OnClicked checks before calling SetNotification(false).
        /// </summary>
        private bool notify;
        /// <summary>
        /// Unscaled size; every font rebuild passes it through Font.GetScaledFontSize, and the
        /// constructor sets it to 24.
        /// </summary>
        private int fontSize;
        

        /// <summary>
        /// Numeric id from SetIdentifier, separate from the string Identifier property; it stays 0
        /// until set.
        /// </summary>
        private int identifier;
        /// <summary>
        /// Corner marker created in the constructor on RenderLayer.Overlay so it draws above the
        /// button's own layers.
        /// </summary>
        private Material2DColored notificationMaterial;
        #endregion Fields
        #region Properties
        public string Identifier { get; set; }
        /// <summary>
        /// Setting the current value does nothing; any other value moves every non-null design
        /// material to it and rebuilds the font one layer above, keeping fontSize.
        /// </summary>
        public virtual RenderLayer Layer
        {
            get
            {
                return drawLayer;
            }
            set
            {
                if (value != drawLayer)
                {
                    // The font goes on value + 1, so any layer whose next layer would pass
                    // OverlayText is rejected before drawLayer or any material changes.
                    if (value + 1 > RenderLayer.OverlayText)
                    {
                        throw new Exception("Highest allowed button drawlayer is Layer.Overlay");
                    }
                    drawLayer = value;
                    TextControlDesign design = Design as TextControlDesign;
                    if (design != null)
                    {
                        if (design.Background != null)
                        {
                            design.Background.DrawLayer = value;
                        }
                        if (design.Hover != null)
                        {
                            design.Hover.DrawLayer = value;
                        }
                        if (design.Pressed != null)
                        {
                            design.Pressed.DrawLayer = value;
                        }
                        if (design.DisabledBackground != null)
                        {
                            design.DisabledBackground.DrawLayer = value;
                        }
                        if (design.TextFont != null)
                        {
                            // Unlike the FontSize setter, this always puts the text one layer
                            // above, whether or not a background exists.
                            design.TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(fontSize), value + 1);
                        }
                    }
                }
            }
        }
        public int VisibilityLayer { get; set; }
        /// <summary>
        /// Hidden means the Invisible state; setting true always switches to Enabled, so it also
        /// overwrites any other state the control was in.
        /// </summary>
        public bool Visible
        {
            get
            {
                return State != Delta.Scenes.Enums.ControlState.Invisible;
            }
            set
            {
                if (value)
                {
                    State = Delta.Scenes.Enums.ControlState.Enabled;
                }
                else
                {
                    State = Delta.Scenes.Enums.ControlState.Invisible;
                }
            }
        }
        public string ClickSoundName { get; set; }
        /// <summary>
        /// Setting a key replaces Text with Language.Get(key), and an empty key clears Text; the
        /// text is fetched only at this moment, not again by UpdateLanguage.
        /// </summary>
        public string I18nIdentifier
        {
            get
            {
                return i18nIdentifier;
            }
            set
            {
                i18nIdentifier = value;
                if (value != "")
                {
                    Text = Language.Get(value);
                }
                else
                {
                    Text = "";
                }
            }
        }
        public Point Position
        {
            get
            {
                return LocalPosition;
            }
            set
            {
                LocalPosition = value;
            }
        }
        public bool Notify
        {
            get
            {
                return notify;
            }
        }
        /// <summary>
        /// Zero, negative or unchanged sizes are ignored; otherwise the font is rebuilt one layer
        /// above the background, or on drawLayer itself when there is no background.
        /// </summary>
        public int FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                if (fontSize != value && value > 0)
                {
                    fontSize = value;
                    TextControlDesign design = Design as TextControlDesign;
                    if (design != null)
                    {
                        RenderLayer textDrawLayer = drawLayer;
                        if (design.Background != null)
                        {
                            textDrawLayer = drawLayer + 1;
                        }
                        design.TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(fontSize), textDrawLayer);
                    }
                }
            }
        }
        public Point DynamicOffset { get; set; }
        #endregion Properties
        #region Constructor
        /// <summary>
        /// Sets defaults in this order because the design initializer reads drawLayer and fontSize;
        /// subclasses then override area and materials in their own constructors.
        /// </summary>
        public Button()
        {
            drawLayer = RenderLayer.UI;
            Identifier = ButtonKeyword;
            fontSize = 24;
            i18nIdentifier = "";
            VisibilityLayer = 1;
            DynamicOffset = new Point(0, 0);
            LocalArea = new Rectangle(0, 0, 0.2734375f, 0.061523438f);
            // DisabledBackground reuses the normal image, so a disabled button differs only by its
            // grey text.
            Design = new TextControlDesign
            {
                Background = new Material2DColored("ButtonNormal")
                {
                    DrawLayer = drawLayer
                },
                Hover = new Material2DColored("ButtonMouseover")
                {
                    DrawLayer = drawLayer
                },
                Pressed = new Material2DColored("ButtonPressed")
                {
                    DrawLayer = drawLayer
                },
                DisabledBackground = new Material2DColored("ButtonNormal")
                {
                    DrawLayer = drawLayer
                },
                TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(fontSize), drawLayer + 1),
                TextColor = Color.White,
                DisabledTextColor = Color.Grey
            };
            ClickSoundName = "general_pickup_sword";
            notificationMaterial = new Material2DColored("NewStuff")
            {
                DrawLayer = RenderLayer.Overlay
            };
            notify = false;
        }
        #endregion Constructor
        #region Methods
        /// <summary>
        /// Call before first display. Each named material goes through Preloader, the font writes a
        /// single space at Point.Zero, and the click sound is added to Engine.Sound and loaded so
        /// OnClicked can play it.
        /// </summary>
        public virtual void Preload()
        {
            if (Design != null)
            {
                TextControlDesign design = Design as TextControlDesign;
                if (design != null)
                {
                    if (design.Background != null)
                    {
                        Preloader.PreloadMaterial(design.Background.Name);
                    }
                    if (design.Hover != null)
                    {
                        Preloader.PreloadMaterial(design.Hover.Name);
                    }
                    if (design.Pressed != null)
                    {
                        Preloader.PreloadMaterial(design.Pressed.Name);
                    }
                    if (design.DisabledBackground != null)
                    {
                        Preloader.PreloadMaterial(design.DisabledBackground.Name);
                    }
                    if (design.TextFont != null)
                    {
                        design.TextFont.Write(Point.Zero, " ");
                    }
                }
            }
            if (ClickSoundName != "")
            {
                Engine.Sound.Add(ClickSoundName);
                Engine.Sound.Load(ClickSoundName);
            }
            if (notificationMaterial != null)
            {
                Preloader.PreloadMaterial(notificationMaterial.Name);
            }
        }
        /// <summary>
        /// Reports nothing for a plain button; it is virtual so subclasses can add data.
        /// </summary>
        public virtual void GetPreloadData(PreloadData data)
        {
        }
        /// <summary>
        /// Swaps in a font from Font.GameFontName only when the current font has a different name,
        /// keeping its existing draw layer and the stored fontSize; Text itself is not re-localized
        /// here.
        /// </summary>
        public virtual void UpdateLanguage()
        {
            TextControlDesign design = Design as TextControlDesign;
            if (design != null && design.TextFont != null && design.TextFont.FontName != Font.GameFontName)
            {
                design.TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(fontSize), design.TextFont.DrawLayer);
            }
        }

        #region Notifaction
        public void SetNotification(bool notify)
        {
        }
        #endregion
        /// <summary>
        /// The base control draws first, so the marker lands on top; the marker is skipped while
        /// the button is hovered.
        /// </summary>
        protected override void DrawControl()
        {
            base.DrawControl();
            if (Notify && State != Delta.Scenes.Enums.ControlState.Hovered)
            {
                Rectangle rectangle = new Rectangle(0, 0, 0.04078125f, 0.04078125f);
                Rectangle drawingArea = DrawingArea;
                // The square is 0.04078125 wide and tall, with its right edge on the drawing
                // area's right edge and its top on the area's top; for a top-right corner of (0.5,
                // 0.2) it starts at (0.45921875, 0.2).
                rectangle.Position = new Point(drawingArea.TopRight.X - rectangle.Size.Width, DrawingArea.TopRight.Y);
                notificationMaterial.Draw(rectangle);
            }
        }
        /// <summary>
        /// Base click handling runs first, then the sound plays if ClickSoundName is non-empty,
        /// then SetNotification(false) is called if notify is set.
        /// </summary>
        protected override void OnClicked(Command inputEvent)
        {
            base.OnClicked(inputEvent);
            if (ClickSoundName != "")
            {
                Engine.Sound.Play(ClickSoundName);
            }
            if (notify)
            {
                SetNotification(false);
            }
        }

        public void SetIdentifier(int identifier)
        {
            this.identifier = identifier;
        }
        /// <summary>
        /// Passing true always returns 1, whatever id is stored; passing false returns the value
        /// from SetIdentifier.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            if (tellIfIdentifierNeeded)
            {
                return 1;
            }
            return identifier;
        }
        /// <summary>
        /// info.SaveToXml creates the element. Attributes are added only in FullMode, numbers use
        /// the invariant culture so files read the same under any locale, and Layer is stored as
        /// its integer value.
        /// </summary>
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<Button>(parentNode, ButtonKeyword, this);
            if (info.Mode == LoadSaveMode.FullMode)
            {
                node.AddAttribute(IdentifierProperty, Identifier);
                node.AddAttribute(PositionProperty, Position.ToString());
                node.AddAttribute(SizeProperty, Size.ToString());
                node.AddAttribute(LayerProperty, ((int)Layer).ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(ClickSoundNameProperty, ClickSoundName);
                node.AddAttribute(I18nIdentifierProperty, I18nIdentifier);
                node.AddAttribute(VisibilityLayerProperty, VisibilityLayer.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
            return node;
        }
        /// <summary>
        /// Loading runs only when info.Mode is FullMode, as in SaveToXml.
        /// </summary>
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            if (info.Mode == LoadSaveMode.FullMode)
            {
                Identifier = node.GetAttribute(IdentifierProperty);
                // Position's setter already writes LocalPosition, so both names end up holding the
                // same parsed point.
                Position = LocalPosition = Point.FromString(node.GetAttribute(PositionProperty));
                // The Layer setter runs its range check here, so a stored layer that is too high
                // throws during loading; int.Parse throws if the attribute is not an integer.
                Layer = (RenderLayer)int.Parse(node.GetAttribute(LayerProperty), CultureInfo.InvariantCulture.NumberFormat);
                ClickSoundName = node.GetAttribute(ClickSoundNameProperty);
                I18nIdentifier = node.GetAttribute(I18nIdentifierProperty);
                // Size and VisibilityLayer are read only when the matching info.CheckVersion call
                // passes; otherwise the constructor's area and VisibilityLayer of 1 remain.
                if (info.CheckVersion(4))
                {
                    Size = Size.FromString(node.GetAttribute(SizeProperty));
                }
                if (info.CheckVersion(5))
                {
                    VisibilityLayer = int.Parse(node.GetAttribute(VisibilityLayerProperty), CultureInfo.InvariantCulture.NumberFormat);
                }
            }
        }
        #endregion Methods

        /// <summary>
        /// Explicit interface member that hands the engine's DrawingArea to IUIElement callers.
        /// </summary>
        Rectangle IUIElement.DrawingArea
        {
            get
            {
                return DrawingArea;
            }
        }
    }
}
