using BaseElement = Delta.UserInterface.Base.BaseElement;
using DrawState = Delta.UserInterface.Base.DrawState;
using Font = Delta.Rendering.Basics.Fonts.Font;
using HorizontalAlignmentType = Delta.UserInterface.LayoutProperties.HorizontalAlignmentType;
using Localization = Delta.UserInterface.I18n.Localization;
using Color = Delta.Utilities.Datatypes.Color;
using Margin = Delta.UserInterface.LayoutProperties.Margin;
using Object = System.Object;
using Point = Delta.Utilities.Datatypes.Point;
using Rectangle = Delta.Utilities.Datatypes.Rectangle;
using RenderLayer = Delta.Rendering.Enums.RenderLayer;
using Size = Delta.Utilities.Datatypes.Size;
using TextAlignmentType = Delta.Rendering.Basics.Fonts.TextAlignmentType;
using VerticalAlignmentType = Delta.UserInterface.LayoutProperties.VerticalAlignmentType;
using Screen = BralaVan.Screen;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Delta.Rendering.Enums;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Xml;
using Delta.Rendering.Basics.Fonts;

namespace Delta.UserInterface.Controls
{
    /// <summary>Label control for displaying texts in a user interface.</summary>
    #if ANDROID
    [global::Android.Runtime.Preserve(AllMembers = true)]
    #endif
    [global::System.ComponentModel.TypeConverter(typeof(global::System.ComponentModel.ExpandableObjectConverter))]
    [global::System.ComponentModel.DisplayName(nameof(Label))]
    public class Label : BaseControl
    {
        /// <summary>Property name for text display in xml.</summary>
        private const string TextProperty = "Text";

        /// <summary>Property name for font in xml.</summary>
        private const string FontSizeProperty = "FontSize";

        /// <summary>Property name for font color in xml.</summary>
        private const string FontColorProperty = "FontColor";

        /// <summary>Property name for horizontal text alignment in xml.</summary>
        private const string TextHorizontalAlignmentProperty = "TextHorizontalAlignment";

        /// <summary>Property name for vertical text alignment in xml.</summary>
        private const string TextVerticalAlignmentProperty = "TextVerticalAlignment";

        /// <summary>Property name for text margin in xml.</summary>
        private const string TextMarginProperty = "TextMargin";

        /// <summary>Property name for text rotation in xml.</summary>
        private const string TextRotationProperty = "TextRotation";

        /// <summary>
        /// Default height and width of a Label. Values are in percentage respect to screen. Default: (25%, 2.5%).
        /// </summary>
        public static readonly Size DefaultLabelSize = new Size(0.25f, 0.025f);

        /// <summary>Font size, that will be used, when loading an XML, that contains no font size. Default: 20</summary>
        public static readonly int DefaultTextFontSize = 20;

        /// <summary>Value between [0;1], that value indicates how empty the top of each line is. 0: no space, 1: own full space.</summary>
        private const float LineSpacingPercentage = 0.85f;

        /// <summary>Text displayed by the label.</summary>
        protected string text;

        /// <summary>Font for displaying the text.</summary>
        protected Font font;

        /// <summary>Font size of the displayed text.</summary>
        private int fontSize;

        /// <summary>
        /// Color of the font.
        /// </summary>
        private Color fontColor;

        /// <summary>Text horizontal alignment.</summary>
        private HorizontalAlignmentType textHorizontalAlignment;

        /// <summary>Text vertical alignment.</summary>
        private VerticalAlignmentType textVerticalAlignment;

        /// <summary>Margin between Label DrawArea and Text area.</summary>
        private Margin textMargin;

        /// <summary>Height of a line of displayed text.</summary>
        private float textHeight;

        /// <summary>Cached text areas.</summary>
        protected List<KeyValuePair<string, Rectangle>> textAreas;

        /// <summary>Chached word widths, that were calculated before.</summary>
        private Dictionary<string, float> cachedWordWidth;

        /// <summary>Gets or sets the text to display.</summary>
        /// <value>The text to display.</value>
        [Category(nameof(Text))]
        [Description("Text or an loca identifier that starts with '#'.")]
        [Browsable(true)]
        [DisplayName("Text")]
        public virtual string Text
        {
            get
            {
                return this.text;
            }

            set
            {
                if (this.text != value)
                {
                    if (value != null && value.StartsWith("#") && value.Length > 1)
                    {
                        this.LocalizationIdentifier = value.Substring(1, value.Length - 1);
                        value = Localization.Get(this.LocalizationIdentifier);
                    }
                    else
                    {
                        this.LocalizationIdentifier = "";
                    }

                    this.text = value;
                    this.dirtyFlag = true;
                }
            }
        }

        [Browsable(true)]
        [Category(nameof(Text))]
        [Description("The current LocalizationIdentifer, without #, or empty for non-loca text")]
        [DisplayName("Localization Identifier")]
        public string LocalizationIdentifier { get; private set; }

        /// <summary>Gets or sets the size of the display text font.</summary>
        /// <value>The size of the display text font.</value>
        [Category(nameof(Text))]
        [Description("Text font size.")]
        [Browsable(true)]
        [DisplayName("Size")]
        public int FontSize
        {
            get
            {
                return this.fontSize;
            }

            set
            {
                if (this.fontSize != value)
                {
                    this.fontSize = value;
                    this.UpdateFont();
                    this.dirtyFlag = true;
                }
            }
        }

        /// <summary>Gets or sets the font color.</summary>
        /// <value>The color of the font.</value>
        [Category(nameof(Text))]
        [Description("Text color.")]
        [Browsable(true)]
        [DisplayName("Color")]
        public Color FontColor
        {
            get
            {
                return this.fontColor;
            }

            set
            {
                if (this.fontColor != value)
                {
                    this.fontColor = value;
                    this.dirtyFlag = true;
                }
            }
        }

        /// <summary>Gets or sets the text alignment type.</summary>
        /// <value>The text alignment type.</value>
        [Category(nameof(Text))]
        [Description("Text horizontal alignment.")]
        [Browsable(true)]
        [DisplayName("Text Horizontal Alignement")]
        public HorizontalAlignmentType TextHorizontalAlignment
        {
            get
            {
                return this.textHorizontalAlignment;
            }

            set
            {
                if (this.textHorizontalAlignment != value)
                {
                    this.textHorizontalAlignment = value;
                    this.dirtyFlag = true;
                }
            }
        }

        /// <summary>Gets or sets the text alignement type.</summary>
        /// <value>The text alignement type.</value>
        [Category(nameof(Text))]
        [Description("Text vertical alignment.")]
        [Browsable(true)]
        [DisplayName("Text Vertical Alignement")]
        public VerticalAlignmentType TextVerticalAlignment
        {
            get
            {
                return this.textVerticalAlignment;
            }

            set
            {
                if (this.textVerticalAlignment != value)
                {
                    this.textVerticalAlignment = value;
                    this.dirtyFlag = true;
                }
            }
        }

        /// <summary>Gets or sets the text margin.</summary>
        /// <value>The text margin.</value>
        [Browsable(false)]
        public Margin TextMargin
        {
            get
            {
                return this.textMargin;
            }

            set
            {
                if (this.textMargin != value)
                {
                    this.textMargin = value;
                    this.dirtyFlag = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text margin in only the horizontal direction.
        /// </summary>
        [Category(nameof(Text))]
        [Description("Text relative margin in pixel space to a parent label element.")]
        [DisplayName("Margin")]
        [Browsable(true)]
        public Margin PixelTextMargin
        {
            get
            {
                return this.TextMargin * BaseElement.DesignWidth;
            }

            set
            {
                this.TextMargin = value / BaseElement.DesignWidth;
            }
        }

        /// <summary>Gets or sets the text rotation.</summary>
        /// <value>The text rotation.</value>
        [Category(nameof(Text))]
        [Description("Text rotation.")]
        [Browsable(true)]
        [DisplayName("Rotation")]
        public float TextRotation { get; set; }

        /// <summary>
        /// How many Characters of the text to render. Characters in between this value will not be visible.
        /// LimitVisibleCharacters needs to be set true.
        /// </summary>
        /// <value>Stop drawing characters from this index.</value>
        public int LimitedCharacterCount { get; set; }

        /// <summary>How many Characters of the text to render.</summary>
        /// <value>How many text characters, are visible.</value>
        public int LimitedVisibleCharacterCount { get; set; }

        /// <summary>
        /// Use this value, to limit the visible Characters. For more info about dependency see LimitedCharacterCount.
        /// </summary>
        /// <value>True, when text should be limited.</value>
        public bool LimitVisibleCharacters { get; set; }

        /// <summary>
        /// If true, will ignore the vertical and size settings and
        /// expand the label horizontally so that the full text will be visible within a single line.
        /// </summary>
        public bool AutoExtendHorizontal { get; set; }

        /// <summary>Initializes a new instance of the <see cref="Label" /> class with a designated font and text color.</summary>
        public Label() : this(false) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Label" /> class with a designated font and text color.
        /// </summary>
        /// <param name="constructFromContent">If true, no real label will created.<para> Use this constructor in
        /// derived class, when you use your own constructor to create the label an add a child with text.</para></param>
        public Label(bool constructFromContent) : base(constructFromContent)
        {
            this.text = "Label";
            this.LocalizationIdentifier = "";
            this.TextVerticalAlignment = VerticalAlignmentType.Center;
            this.TextHorizontalAlignment = HorizontalAlignmentType.Center;
            this.DefaultMaterial = new Materials.Material("DefaultLabel");
            this.fontSize = DefaultTextFontSize;
            this.FontColor = Color.Black;
            this.textAreas = new List<KeyValuePair<string, Rectangle>>();
            this.textMargin = new Margin();
            this.Size = DefaultLabelSize;
            this.TextRotation = 0f;
            this.LimitVisibleCharacters = false;
            this.AutoExtendHorizontal = false;
            this.LimitedCharacterCount = -1;
            this.cachedWordWidth = new Dictionary<string, float>();
        }

        public override void UpdateLanguage()
        {
            if (!this.LocalizationIdentifier.Equals(""))
            {
                this.UpdateFont();
                this.text = Localization.Get(this.LocalizationIdentifier);
                this.dirtyFlag = true;
            }
        }

        /// <summary>Draws the control.</summary>
        protected override void DrawControl()
        {
            base.DrawControl();

            if (this.Text != "" && this.font != null)
            {
                foreach (KeyValuePair<string, Rectangle> textField in this.textAreas)
                {
                    this.font.Write(
                        textField.Value,
                        this.ClipArea,
                        textField.Key,
                        this.FontColor,
                        this.TextRotation,
                        TextAlignmentType.Center);
                }
            }
        }

        /// <summary>
        /// Handles the dirty flag.
        /// </summary>
        protected internal override void HandleDirtyFlag()
        {
            base.HandleDirtyFlag();

            if (this.text != "" && this.font != null)
            {
                Rectangle textArea = new Rectangle(
                    new Point(
                        this.DrawArea.X + this.TextMargin.Left * this.ScaleOrientationFactor,
                        this.DrawArea.Y + this.TextMargin.Top * this.ScaleOrientationFactor),
                    new Size(
                        this.DrawArea.Width - (this.TextMargin.Right + this.TextMargin.Left) * this.ScaleOrientationFactor,
                        this.DrawArea.Height - (this.TextMargin.Bottom + this.TextMargin.Top) * this.ScaleOrientationFactor));

                string textRender = this.text;

                // Limit the visble text when requested
                if (this.LimitVisibleCharacters && this.text.Length > this.LimitedVisibleCharacterCount + 3)
                {
                    textRender = "..." + this.text.Substring(this.text.Length - this.LimitedVisibleCharacterCount - 3, this.LimitedVisibleCharacterCount + 3);
                }

                string[] paragraphs = textRender.Split(new string[] { "\\n" }, StringSplitOptions.None);
                List<string> words = new List<string>();
                for (int i = 0; i < paragraphs.Length; i++)
                {
                    string[] pWords = paragraphs[i].Split(new string[] { " " }, StringSplitOptions.None);
                    words.AddRange(pWords);
                    if (i < paragraphs.Length - 1 || (paragraphs[i] == ""))
                    {
                        words.Add("\n");
                    }
                }
                int wordCount = words.Count;

                int maxLineCount = 0;
                // If we auto extend horizontal, then we use all the available words. Otherwise we check how many lines fit into the given space.
                if(AutoExtendHorizontal)
                {
                    maxLineCount = wordCount;
                }
                else
                { 
                    maxLineCount = MathHelper.Max((int)(textArea.Height / this.textHeight), 1);
                }

                // Return, if there are no words or lines to place the words into.
                if(maxLineCount == 0 || wordCount == 0)
                {
                    return;
                }

                List<KeyValuePair<string, float>> lines = new List<KeyValuePair<string, float>>();
                String line = "";
                String nextLine = "";
                float lineWidth = 0;
                // Iterate through all the words
                for (int i = 0; i < wordCount;)
                {
                    String word = words[i] + ((i < wordCount - 1 && !words[i].Equals("\n")) ? " " : "");
                    bool finishLine = false;

                    // If line extends our boundaries we try to cut the words
                    float wordWidth = GetWordWidth(word);
                    if (lineWidth + wordWidth < textArea.Width)
                    {
                        if (word.Equals("\n"))
                        {
                            i++;
                            word = "";
                            finishLine = true;
                        }
                        else
                        {
                            line += word;
                            lineWidth += wordWidth;
                            if (nextLine == "")
                            {
                                i++;
                                if (i == wordCount)
                                {
                                    finishLine = true;
                                }
                            }
                            else
                            {
                                words[i] = nextLine;
                                nextLine = "";
                                finishLine = true;
                            }
                        }
                    }
                    else if (lines.Count >= maxLineCount - 1 || (lines.Count < maxLineCount - 1 && line == ""))
                    {
                        if(word.EndsWith(" "))
                        {
                            word = word.Substring(0, word.Length - 1);
                        }
                        if (word.Length > 1)
                        {
                            string lastChar = word.Substring(word.Length - 1);
                            string restWord = word.Substring(0, word.Length - 1);

                            nextLine = lastChar + nextLine;
                            words[i] = restWord;
                        }
                        else if(word.Equals(""))
                        {
                            finishLine = true;
                        }
                        else
                        {
                            nextLine = word + nextLine;
                            words[i] = "";
                        }
                    }
                    else
                    {
                        finishLine = true;
                    }

                    // Stop when all available lines are filled
                    if (lines.Count >= maxLineCount)
                    {
                        break;
                    }

                    if (finishLine)
                    {
                        // Drop the trailing space of the line
                        if (line.EndsWith(" ") && line.Length > 1)
                        {
                            line = line.Substring(0, line.Length - 1);
                            lineWidth = GetWordWidth(line);
                        }

                        lines.Add(new KeyValuePair<string, float>(line, lineWidth));
                        line = "";
                        lineWidth = 0;
                    }
                }

                // Assign the calculated word areas
                this.textAreas.Clear();
                float wordPosX = 0;
                float wordPosY = 0;
                int count = 0;
                foreach (KeyValuePair<string, float> word in lines)
                {
                    if (this.TextHorizontalAlignment == HorizontalAlignmentType.Left)
                    {
                        wordPosX = textArea.Left;
                    }
                    else if (this.TextHorizontalAlignment == HorizontalAlignmentType.Right)
                    {
                        wordPosX = textArea.Right - word.Value;
                    }
                    else if (this.TextHorizontalAlignment == HorizontalAlignmentType.Center ||
                             this.TextHorizontalAlignment == HorizontalAlignmentType.Strech)
                    {
                        wordPosX = textArea.Center.X - word.Value * 0.5f;
                    }

                    if (this.TextVerticalAlignment == VerticalAlignmentType.Top)
                    {
                        wordPosY = textArea.Top + count * this.textHeight;
                    }
                    else if (this.TextVerticalAlignment == VerticalAlignmentType.Bottom)
                    {
                        wordPosY = textArea.Bottom - (lines.Count - count) * this.textHeight;
                    }
                    else if (this.TextVerticalAlignment == VerticalAlignmentType.Center ||
                             this.TextVerticalAlignment == VerticalAlignmentType.Strech)
                    {
                        wordPosY = textArea.Center.Y - lines.Count * this.textHeight * 0.5f + count * this.textHeight;
                    }

                    this.textAreas.Add(new KeyValuePair<string, Rectangle>(word.Key, new Rectangle(wordPosX, wordPosY, word.Value, this.textHeight)));
                    count++;
                }
            }
        }

        /// <summary>
        /// Returns the width of the given string non empty word. The width values are cached.
        /// </summary>
        /// <param name="word">Non empty word with font assigned</param>
        /// <returns>The pixel width of the word.</returns>
        private float GetWordWidth(string word)
        {
            if(word.Equals("\n") || word.Equals(""))
            {
                return 0;
            }
            if (cachedWordWidth.ContainsKey(word))
            {
                return cachedWordWidth[word];
            }

            float result = font.TextWidth(word);
            cachedWordWidth.Add(word, result);

            return result;
        }

        /// <summary>Updates the font.</summary>
        private void UpdateFont()
        {
            int fontSizeScaledAndZoomed = (int)(this.fontSize * this.ScaleOrientationFactor * this.Scale);
            this.font = Font.GetFont(
                Font.GameFontName,
                Font.GetScaledFontSize(
                    fontSizeScaledAndZoomed),
                RenderLayer.Dynamic);
            this.textHeight = this.font.LineHeight * Label.LineSpacingPercentage;
            cachedWordWidth.Clear();
        }

        /// <summary>Called, when scaler changed.</summary>
        /// <param name="currentScaler">Value of the new scaler.</param>
        /// <param name="oldScaler">Value of the old scaler.</param>
        protected override void OnScalerChanged(float currentScaler, float oldScaler)
        {
            base.OnScalerChanged(currentScaler, oldScaler);
            this.UpdateFont();
        }

        /// <summary>Called, when size changed.</summary>
        /// <param name="currentSize">Value of the new size.</param>
        /// <param name="oldSize">Value of the old size.</param>
        protected override void OnSizeChanged(Size currentSize, Size oldSize)
        {
            base.OnSizeChanged(currentSize, oldSize);
            this.UpdateFont();
        }

        /// <summary>Called, when screen aspect ratio changed.</summary>
        /// <param name="currentAsp">Value of the new aspect ratio.</param>
        /// <param name="oldAsp">Value of the old aspect ratio.</param>
        protected override void OnScreenAspectratioChanged(float currentAsp, float oldAsp)
        {
            base.OnScreenAspectratioChanged(currentAsp, oldAsp);
        }

        /// <summary>
        /// Determines which content is needed for this element. For every needed content, the value in preloadData will be increased.
        /// </summary>
        /// <param name="data">Preload content data, shared over all elements.</param>
        public override void GetPreloadData(BasePreloadData data)
        {
            base.GetPreloadData(data);

            data.AddFont(this.fontSize);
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
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                if (this.LocalizationIdentifier == "")
                {
                    result.AddAttribute(Label.TextProperty, this.Text);
                }
                else
                {
                    result.AddAttribute(Label.TextProperty, "#" + this.LocalizationIdentifier);
                }

                result.AddAttribute(Label.FontSizeProperty, this.FontSize.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(Label.FontColorProperty, this.FontColor.ToString());
                result.AddAttribute(Label.TextMarginProperty, this.TextMargin.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(Label.TextHorizontalAlignmentProperty, ((int)this.TextHorizontalAlignment).ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(Label.TextVerticalAlignmentProperty, ((int)this.TextVerticalAlignment).ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(Label.TextRotationProperty, this.TextRotation.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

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
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                this.Text = node.GetAttribute(Label.TextProperty, false);
                this.FontSize = int.Parse(node.GetAttribute(Label.FontSizeProperty, false), CultureInfo.InvariantCulture.NumberFormat);
                this.FontColor = Color.FromString(node.GetAttribute(Label.FontColorProperty, false));
                this.TextMargin = Margin.Parse(node.GetAttribute(Label.TextMarginProperty, false), CultureInfo.InvariantCulture.NumberFormat);
                this.TextHorizontalAlignment = (HorizontalAlignmentType)int.Parse(node.GetAttribute(Label.TextHorizontalAlignmentProperty, false), CultureInfo.InvariantCulture.NumberFormat);
                this.TextVerticalAlignment = (VerticalAlignmentType)int.Parse(node.GetAttribute(Label.TextVerticalAlignmentProperty, false), CultureInfo.InvariantCulture.NumberFormat);
                if (info.CheckVersion(7))
                {
                    this.TextRotation = float.Parse(node.GetAttribute(Label.TextRotationProperty, false), CultureInfo.InvariantCulture.NumberFormat);
                }
            }
        }
    }
}
