/*
 * Text label counterpart of the game Button. It has no background by default, but can take one by
 * material name, and then the text moves one layer above it. Layer, FontSize and FontColor each
 * rebuild or update the TextControlDesign when changed. Preload and GetPreloadData report the
 * label's materials and font. SaveToXml and LoadFromXml store its settings as XML attributes in
 * FullMode, with some attributes read only in newer file versions.
 */
using System;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Scenes.UserInterfaces.Controls;
using Soulcraft.I18n;
using Delta.Utilities.Xml;
using Delta.InputSystem;
using Delta.Rendering.Basics.Materials;
using System.Globalization;
using Delta.Rendering.Enums;
using Delta.Rendering.Basics.Fonts;

namespace Soulcraft.UI.Labels
{
    public class Label : Delta.Scenes.UserInterfaces.Controls.Label, IUIElement, IXmlSavable
    {
        /// <summary>
        /// Both the default Identifier and the XML element name passed to info.SaveToXml.
        /// </summary>
        public const string LabelKeyword = "Label";

        /// <summary>
        /// XML attribute names shared by SaveToXml and LoadFromXml; changing one makes attributes
        /// already saved under the old name unreadable.
        /// </summary>
        private const string IdentifierProperty = "Identifier",
                             LayerProperty = "Layer",
                             VisibilityLayerProperty = "VisibilityLayer",
                             I18nIdentifierProperty = "I18nIdentifier",
                             PositionProperty = "Position",
                             SizeProperty = "Size",
                             FontSizeProperty = "FontSize",
                             TextAlignmentProperty = "TextAlignment",
                             BackgroundNameProperty = "BackgroundName";

        /// <summary>
        /// Layer for the background, and for the text when there is no background; with a
        /// background, the text goes one layer higher.
        /// </summary>
        private RenderLayer drawLayer;
        private string i18nIdentifier;
        private int fontSize;
        /// <summary>
        /// Reapplied to the design whenever Layer changes, so a rebuilt font keeps the chosen
        /// color.
        /// </summary>
        private Color fontColor;
        private int identifier;

        public string Identifier { get; set; }
        /// <summary>
        /// Unlike Button, OverlayText itself is allowed while there is no background. With a
        /// background the text needs one more layer, so a second check applies after the background
        /// has been moved.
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
                    if (value > RenderLayer.OverlayText)
                    {
                        throw new Exception("Highest allowed text drawlayer is Layer.OverlayText");
                    }
                    drawLayer = value;
                    TextControlDesign design = Design as TextControlDesign;
                    if (design != null)
                    {
                        RenderLayer textDrawLayer = drawLayer;
                        if (design.Background != null)
                        {
                            design.Background.DrawLayer = drawLayer;
                            textDrawLayer = drawLayer + 1;
                            if (textDrawLayer > RenderLayer.OverlayText)
                            {
                                throw new Exception("Highest allowed drawlayer with any background is Layer.Overlay");
                            }
                        }
                        // The font is rebuilt with the stored unscaled fontSize, then the color is
                        // reapplied.
                        design.TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(fontSize), textDrawLayer);
                        design.TextColor = fontColor;
                    }
                }
            }
        }
        public int VisibilityLayer { get; set; }
        /// <summary>
        /// Hidden means the Invisible state; setting true always switches to Enabled, overwriting
        /// any other state.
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
        /// <summary>
        /// Setting a key replaces Text with Language.Get(key), and an empty key clears Text;
        /// UpdateLanguage does not fetch the text again.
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
        /// <summary>
        /// Replaces LocalArea with a new rectangle that keeps the current position.
        /// </summary>
        public Size Size
        {
            get
            {
                return LocalArea.Size;
            }
            set
            {
                LocalArea = new Rectangle(LocalArea.Position, value);
            }
        }
        /// <summary>
        /// Any changed value is accepted; the font is rebuilt on drawLayer, or one layer higher
        /// when a background exists.
        /// </summary>
        public int FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                if (fontSize != value)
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
        /// <summary>
        /// The color is stored only when the design is a TextControlDesign; otherwise the new value
        /// is dropped and the getter keeps returning the old one.
        /// </summary>
        public Color FontColor
        {
            get
            {
                return fontColor;
            }
            set
            {
                if (fontColor != value)
                {
                    TextControlDesign design = Design as TextControlDesign;
                    if (design != null)
                    {
                        fontColor = value;
                        design.TextColor = fontColor;
                    }
                }
            }
        }
        /// <summary>
        /// An empty string means no background, both ways. The setter creates the material on
        /// drawLayer but does not rebuild the font, so the text layer is recomputed only on the
        /// next Layer or FontSize change.
        /// </summary>
        public string BackgroundName
        {
            get
            {
                if (Design.Background != null)
                {
                    return Design.Background.Name;
                }
                return "";
            }
            set
            {
                if (value == "")
                {
                    Design.Background = null;
                }
                else
                {
                    Design.Background = new Material2DColored(value)
                    {
                        DrawLayer = drawLayer
                    };
                }
            }
        }
        /// <summary>
        /// Returns White when there is no background; setting it without a background has no
        /// effect.
        /// </summary>
        public Color BlendColor
        {
            get
            {
                if (Design.Background != null)
                {
                    return Design.Background.BlendColor;
                }
                return Color.White;
            }
            set
            {
                if (Design.Background != null)
                {
                    Design.Background.BlendColor = value;
                }
            }
        }
        public Point DynamicOffset { get; set; }
        
        /// <summary>
        /// No background, so the font sits directly on drawLayer, with white, left-aligned text and
        /// a wider default area than Button.
        /// </summary>
        public Label()
        {
            drawLayer = RenderLayer.UI;
            Identifier = LabelKeyword;
            i18nIdentifier = "";
            fontSize = 24;
            fontColor = Color.White;
            VisibilityLayer = 1;
            DynamicOffset = new Point(0, 0);
            LocalArea = new Rectangle(0, 0, 0.41992188f, 0.05859375f);
            Design = new TextControlDesign
            {
                Background = null,
                Hover = null,
                Pressed = null,
                DisabledBackground = null,
                TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(fontSize), drawLayer),
                TextColor = fontColor
            };
            TextAlignment = Delta.Rendering.Basics.Fonts.TextAlignmentType.Left;
        }

        /// <summary>
        /// Warms only the background and disabled-background materials, since a label has no hover
        /// or pressed images, and writes a single space to exercise the font.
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
        }
        /// <summary>
        /// Rebuilds the font only when its name differs from Font.GameFontName, keeping the font's
        /// current draw layer and the stored fontSize.
        /// </summary>
        public virtual void UpdateLanguage()
        {
            TextControlDesign design = Design as TextControlDesign;
            if (design != null && design.TextFont != null && design.TextFont.FontName != Font.GameFontName)
            {
                design.TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(fontSize), design.TextFont.DrawLayer);
            }
        }
        /// <summary>
        /// Adds the material names and the unscaled FontSize to data, rather than loading them
        /// directly as Preload does.
        /// </summary>
        public virtual void GetPreloadData(PreloadData data)
        {
            if (Design.Background != null)
            {
                data.AddMaterial(Design.Background.Name);
            }
            if (Design.DisabledBackground != null)
            {
                data.AddMaterial(Design.DisabledBackground.Name);
            }
            data.AddFont(FontSize);
        }
        public void SetIdentifier(int identifier)
        {
            this.identifier = identifier;
        }
        /// <summary>
        /// Passing true always returns 1; passing false returns the id from SetIdentifier, 0 until
        /// set.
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
        /// Beyond Button's attributes, this also writes FontSize, TextAlignment as an integer and
        /// BackgroundName, all numbers in the invariant culture.
        /// </summary>
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<Label>(parentNode, LabelKeyword, this);
            if (info.Mode == LoadSaveMode.FullMode)
            {
                node.AddAttribute(IdentifierProperty, Identifier);
                node.AddAttribute(PositionProperty, Position.ToString());
                node.AddAttribute(SizeProperty, Size.ToString());
                node.AddAttribute(LayerProperty, ((int)Layer).ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(I18nIdentifierProperty, I18nIdentifier);
                node.AddAttribute(FontSizeProperty, FontSize.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(TextAlignmentProperty, ((int)TextAlignment).ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(BackgroundNameProperty, BackgroundName);
                node.AddAttribute(VisibilityLayerProperty, VisibilityLayer.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
            return node;
        }
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Loading runs only while info.Mode is FullMode, the same test SaveToXml uses.
            if (info.Mode == LoadSaveMode.FullMode)
            {
                Identifier = node.GetAttribute(IdentifierProperty);
                Position = Point.FromString(node.GetAttribute(PositionProperty));
                Size = Size.FromString(node.GetAttribute(SizeProperty));
                // The range check in the Layer setter runs here, so an out-of-range stored layer
                // throws during loading.
                Layer = (RenderLayer)int.Parse(node.GetAttribute(LayerProperty), CultureInfo.InvariantCulture.NumberFormat);
                I18nIdentifier = node.GetAttribute(I18nIdentifierProperty);
                // Applied after Layer so the font is rebuilt with the loaded size on the loaded
                // layer.
                FontSize = int.Parse(node.GetAttribute(FontSizeProperty), CultureInfo.InvariantCulture.NumberFormat);
                // Attributes added in later file versions are read only when info.CheckVersion
                // passes; older files keep the constructor defaults: left alignment, no background
                // and VisibilityLayer 1.
                if (info.CheckVersion(2))
                {
                    TextAlignment = (TextAlignmentType)int.Parse(node.GetAttribute(TextAlignmentProperty), CultureInfo.InvariantCulture.NumberFormat);
                }
                if (info.CheckVersion(3))
                {
                    // Read after Layer so the new background material is created on the loaded
                    // layer.
                    BackgroundName = node.GetAttribute(BackgroundNameProperty);
                }
                if(info.CheckVersion(5))
                {
                    VisibilityLayer = int.Parse(node.GetAttribute(VisibilityLayerProperty), CultureInfo.InvariantCulture.NumberFormat);
                }
            }
        }
        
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
