/*
 * A game checkbox built on Delta's Checkbox that adds layered materials, game-font text sized by
 * FontSize, localized text, XML persistence and a separate label click event. The check mark and
 * the text sit one layer above the outline, which is why Layer rejects values whose next layer
 * would pass Overlay. An invisible child button covers the label area to the right of the box and
 * forwards its clicks through LabelClicked. SaveToXml and LoadFromXml write and read the same
 * attributes in instance mode, while Layer, FontSize and UpdateLanguage rebuild the font when its
 * layer, size or font name changes.
 */
using System;
using Delta;
using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using System.Globalization;
using Delta.Utilities.Testing;
using Delta.Rendering.Basics.Fonts;
using Soulcraft.Engine;
using Soulcraft.UI.Buttons;
using Delta.InputSystem;
using Soulcraft.I18n;
using Button = Soulcraft.UI.Buttons.Button;

namespace Soulcraft.UI.Checkboxes
{
    public class Checkbox
        : Delta.Scenes.UserInterfaces.Controls.Checkbox, IUIElement, IXmlSavable
    {
        public Checkbox()
        {
            // drawLayer is set first because the materials and the font built below read it.
            drawLayer = RenderLayer.UI;
            Identifier = CheckboxKeyword;
            i18nIdentifier = "";
            fontSize = 24;
            Checked = false;
            VisibilityLayer = 1;
            DynamicOffset = new Point(0.0f, 0.0f);

            LocalArea = new Rectangle(0.0f, 0.0f, 0.41992188f, 0.053710938f);
            Design = new CheckboxDesign
            {
                Checked = new Material2DColored("CheckBoxYes") { DrawLayer = drawLayer + 1 },
                CheckedOutline = new Material2DColored("CheckBoxNo") { DrawLayer = drawLayer },
                TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(fontSize), drawLayer),
                TextColor = Color.White
            };
            TextAlignment = TextAlignmentType.Left;
            PaddingLeft = 0.013671875f;

            // The button covers everything to the right of a square box whose side equals Height.
            // With the default size it starts at x 0.053710938 and is 0.36621094 wide, and it has
            // no background, so only its click area matters.
            clickButton = new Button
                              {
                                  Design = new UIElementDesign
                                               {
                                                   Background = null,
                                                   DisabledBackground = null
                                               },
                                  LocalArea = new Rectangle(LocalArea.Height, 0, LocalArea.Width - LocalArea.Height,
                                                            LocalArea.Height),
                                  ClickSoundName = ""
                              };
            // Label clicks reach callers only through OnLabelClicked.
            clickButton.Clicked += OnLabelClicked;
            Add(clickButton);
        }
        #region Preloading, Loading and Saving
        public virtual void Preload()
        {
            if (Design != null)
            {
                var materialDesign = Design as CheckboxDesign;
                if (materialDesign != null)
                {
                    if (materialDesign.Checked != null)
                        Preloader.PreloadMaterial(materialDesign.Checked.Name);
                    if (materialDesign.CheckedOutline != null)
                        Preloader.PreloadMaterial(materialDesign.CheckedOutline.Name);
                    // Writing a single space uses the font once during preloading, as the Layer
                    // setter also does before it replaces the font.
                    if (materialDesign.TextFont != null)
                        materialDesign.TextFont.Write(Point.Zero, " ");
                }
            }
        }

        public virtual void UpdateLanguage()
        {
            var materialDesign = Design as CheckboxDesign;
            if (materialDesign != null && materialDesign.TextFont != null)
                if (materialDesign.TextFont.FontName != Font.GameFontName)
                    materialDesign.TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(fontSize), materialDesign.TextFont.DrawLayer);
        }

        public virtual void GetPreloadData(PreloadData data)
        {
        }
        #endregion

        public const string CheckboxKeyword = "Checkbox";
        private const string IdentifierProperty = "Identifier";
        private const string LayerProperty = "Layer";
        private const string VisibilityLayerProperty = "VisibilityLayer";
        private const string I18nIdentifierProperty = "I18nIdentifier";
        private const string PositionProperty = "Position";
        private const string FontSizeProperty = "FontSize";
        private const string CheckedProperty = "Checked";

        private RenderLayer drawLayer;
        private string i18nIdentifier;
        private int fontSize;
        /// <summary>
        /// This integer id is used by SetIdentifier and GetIdentifier and is separate from the
        /// string Identifier property; it stays 0 until SetIdentifier is called.
        /// </summary>
        private int identifier;
        private Button clickButton;

        public event ControlInputEvent LabelClicked;

        public string Identifier { get; set; }

        public virtual RenderLayer Layer
        {
            get { return drawLayer; }
            set
            {
                if (value != drawLayer)
                {
                    // The check mark and text are drawn at value + 1, so value must stay below
                    // Overlay.
                    if (value + 1 > RenderLayer.Overlay)
                    {
                        throw new Exception("Highest allowed checkbox drawlayer is Layer.Overlay");
                    }
                    drawLayer = value;
                    var material = Design as CheckboxDesign;
                    if (material != null)
                    {
                        if (material.Checked != null)
                            material.Checked.DrawLayer = drawLayer + 1;
                        if (material.CheckedOutline != null)
                            material.CheckedOutline.DrawLayer = drawLayer;
                        if (material.TextFont != null)
                            material.TextFont.Write(Point.Zero, " ");
                        // The text moves to value + 1 along with the check mark, rebuilt with the
                        // current FontSize.
                        material.TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(FontSize), value + 1);
                    }
                }
            }
        }

        public int VisibilityLayer { get; set; }

        Rectangle IUIElement.DrawingArea
        {
            get { return DrawingArea; }
        }

        public bool Visible
        {
            // Any state other than Invisible counts as visible, including Disabled. Setting true
            // always forces Enabled, so a disabled checkbox becomes enabled.
            get { return (State != ControlState.Invisible); }
            set
            {
                if (value)
                    State = ControlState.Enabled;
                else
                    State = ControlState.Invisible;
            }
        }

        public string I18nIdentifier
        {
            get { return i18nIdentifier; }
            set
            {
                i18nIdentifier = value;
                // An empty identifier clears the text instead of looking up a key; any other value
                // is resolved through Language.Get.
                if (value != "")
                    Text = Language.Get(value);
                else
                    Text = "";
            }
        }

        public Point Position
        {
            get { return LocalPosition; }
            set { LocalPosition = value; }
        }

        public int FontSize
        {
            get { return fontSize; }
            set
            {
                // The font is rebuilt only on a real change, at drawLayer rather than drawLayer +
                // 1.
                if (fontSize != value)
                {
                    this.fontSize = value;
                    var design = Design as CheckboxDesign;
                    if (design != null)
                        design.TextFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(this.fontSize), drawLayer);
                }
            }
        }

        public bool Checked
        {
            get { return IsChecked; }
            set { IsChecked = value; }
        }

        public Point DynamicOffset { get; set; }

        private void OnLabelClicked(BaseUIElement sender, Delta.InputSystem.Command e)
        {
            // With no subscribers, the click is marked handled, so it is consumed here.
            if (LabelClicked != null)
                LabelClicked(this, e);
            else
                e.IsHandled = true;
        }

        public void SetIdentifier(int identifier)
        {
            this.identifier = identifier;
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // Passing true returns the constant 1 instead of the stored identifier.
            if (tellIfIdentifierNeeded)
            {
                return 1;
            }
            return identifier;
        }
        
        public virtual Delta.Utilities.Xml.XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            var element = info.SaveToXml(parentNode, CheckboxKeyword, this);
            // Outside instance mode, only the element created by info.SaveToXml is returned, with
            // none of these attributes.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                element.AddAttribute(IdentifierProperty, Identifier);
                element.AddAttribute(PositionProperty, Position.ToString());
                // Numbers use the invariant culture, so the int.Parse calls in LoadFromXml read
                // them back regardless of locale; Checked is written with bool.ToString so that
                // bool.Parse accepts it.
                element.AddAttribute(LayerProperty, ((int)Layer).ToString(NumberFormatInfo.InvariantInfo));
                element.AddAttribute(I18nIdentifierProperty, I18nIdentifier);
                element.AddAttribute(FontSizeProperty, FontSize.ToString(NumberFormatInfo.InvariantInfo));
                element.AddAttribute(CheckedProperty, Checked.ToString());
                element.AddAttribute(VisibilityLayerProperty, VisibilityLayer.ToString(NumberFormatInfo.InvariantInfo));
            }
            return element;
        }

        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Order matters here: Layer rebuilds the font with the current FontSize, and FontSize
            // then rebuilds it again if the saved size differs. A missing or malformed numeric or
            // boolean attribute makes the matching Parse call throw.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                Identifier = node.GetAttribute(IdentifierProperty);
                LocalPosition = Position = Point.FromString(node.GetAttribute(PositionProperty));
                Layer = (RenderLayer)int.Parse(node.GetAttribute(LayerProperty), NumberFormatInfo.InvariantInfo);
                I18nIdentifier = node.GetAttribute(I18nIdentifierProperty);
                FontSize = int.Parse(node.GetAttribute(FontSizeProperty), NumberFormatInfo.InvariantInfo);
                Checked = bool.Parse(node.GetAttribute(CheckedProperty));
                // VisibilityLayer is read only when CheckVersion(5) passes; otherwise it keeps its
                // current value, which is 1 from the constructor for a new checkbox.
                if (info.CheckVersion(5))
                    VisibilityLayer = int.Parse(node.GetAttribute(VisibilityLayerProperty), NumberFormatInfo.InvariantInfo);
            }
        }
    }
}
