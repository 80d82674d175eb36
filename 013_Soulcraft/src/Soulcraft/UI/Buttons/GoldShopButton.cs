using System;
using System.Linq;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.I18n;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Represents a button in shops which can be buyed by gold.
    /// </summary>
    public class GoldShopButton : Button
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GoldShopButton"/> class.
        /// </summary>
        public GoldShopButton()
        {
            Identifier = "GoldShopButton";
            // Font sizes are given before scaling. GetScaledFontSize adjusts them to the
            // resolution when a font is fetched.
            goldFontSize = 32;
            costFontSize = 24;
            this.CostTextAlignment = TextAlignmentType.Left;
            this.GoldTextAlignment = TextAlignmentType.Right;
            // A Gold of 0 still draws "0", because DrawControl draws gold for any value of 0 or
            // more.
            this.Gold = 0;
            this.Cost = 0;
            this.Currency = "";
            // An empty CostAndCurrency makes DrawControl build the text from Cost and Currency
            // instead.
            this.CostAndCurrency = "";
            LocalArea = new Rectangle(0, 0, 0.2734375f, 0.1328125f);

            TextControlDesign design = this.Design as TextControlDesign;
            design.Background = new Material2DColored("BuyGoldNormal");
            design.Background.DrawLayer = this.Layer;
            design.Hover = new Material2DColored("BuyGoldMouseover");
            design.Hover.DrawLayer = this.Layer;
            design.Pressed = new Material2DColored("BuyGoldPressed");
            design.Pressed.DrawLayer = this.Layer;
            design.DisabledBackground = new Material2DColored("BuyGoldNormal");
            design.DisabledBackground.DrawLayer = this.Layer;

            // These rectangles are relative to the button's area and are added to
            // DrawingArea.Position when drawing. OnSizeChanged scales them with the button.
            goldRectangle = new Rectangle(0.116210937f, 0.0302734375f, 0.09375f, 0.0390625f);
            costRectangle = new Rectangle(0.068359375f, 0.07714844f, 0.141601563f, 0.0253906251f);
            // Fonts draw one layer above the button so the text shows over the background.
            this.goldFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(this.goldFontSize), this.Layer + 1);
            this.costFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(this.costFontSize), this.Layer + 1);

            SizeChanged += OnSizeChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the identifier of the item which this button symbolizes.
        /// </summary>
        /// <value>The item identifier.</value>
        public string ItemIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the amount of gold which the user has.
        /// </summary>
        /// <value>The amount of gold.</value>
        public long Gold { get; set; }

        /// <summary>
        /// Gets or sets the amount of the current item which the user has to pay.
        /// </summary>
        /// <value>The amount of gold.</value>
        public float Cost { get; set; }

        /// <summary>
        /// Gets or sets the currency in which the items are payed.
        /// </summary>
        /// <value>The currency in which the items are payed.</value>
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets the cost displayed as string. Use this for bundles.
        /// </summary>
        /// <value>The cost.</value>
        public string CostAndCurrency { get; set; }

        /// <summary>
        /// Gets or sets the text alignment of the cost label.
        /// </summary>
        /// <value>The text alignment of the cost label.</value>
        public TextAlignmentType CostTextAlignment { get; set; }

        /// <summary>
        /// Gets or sets the text alignment of the gold label.
        /// </summary>
        /// <value>The text alignment of the gold label.</value>
        public TextAlignmentType GoldTextAlignment { get; set; }

        /// <summary>
        /// Gets or sets the size of the font used for gold.
        /// </summary>
        /// <value>The size of the font used for gold.</value>
        public int GoldFontSize
        {
            get
            {
                return this.goldFontSize;
            }
            set
            {
                // The font is fetched again only when the size actually changes, and it uses the
                // current Layer plus one.
                if (this.goldFontSize != value)
                {
                    this.goldFontSize = value;

                    // Scale the font size to match the actual resolution
                    this.goldFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(this.goldFontSize),
                                                 this.Layer + 1);
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the font used for cost.
        /// </summary>
        /// <value>The size of the font used for cost.</value>
        public int CostFontSize
        {
            get
            {
                return this.costFontSize;
            }
            set
            {
                if (this.costFontSize != value)
                {
                    this.costFontSize = value;

                    // Scale the font size to match the actual resolution
                    this.costFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(this.costFontSize),
                                                 this.Layer + 1);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Preloads all necessary elements to display this UserInterfaceObject.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            if (this.goldFont != null)
            {
                // Writing a single space forces the fonts to load during preload instead of on the
                // first draw.
                this.goldFont.Write(Point.Zero, " ");
            }
            if (this.costFont != null)
            {
                this.costFont.Write(Point.Zero, " ");
            }
        }

        /// <summary>
        /// Draws the specified control.
        /// </summary>
        protected override void DrawControl()
        {
            base.DrawControl();

            Rectangle gold = new Rectangle(this.goldRectangle.Position + this.DrawingArea.Position, this.goldRectangle.Size);
            Rectangle cost = new Rectangle(this.costRectangle.Position + this.DrawingArea.Position, this.costRectangle.Size);

            // Draw the gold text if the items has a gold cost
            if (this.Gold >= 0)
            {
                this.goldFont.Write(gold, this.Gold.ToString(), Delta.Utilities.Datatypes.Color.LightOrange, 0, this.GoldTextAlignment);
            }

            // Draw the cost
            string details = "";
            // A non-empty CostAndCurrency replaces all other cost text, for example a bundle price
            // written out in full.
            if (! this.CostAndCurrency.Equals(""))
            {
                details = this.CostAndCurrency;
            }
            else
            {
                // A Cost of 0 or less shows the localized "free" text. For example, Cost 5 with
                // Currency "X" gives "5 X".
                if (this.Cost > 0)
                {
                    details += this.Cost;
                }
                else
                {
                    details += Language.Get("menu_free");
                }

                if (this.Currency != "")
                {
                    if (this.Cost > 0)
                    {
                        details = details + " " + this.Currency;
                    }
                    else
                    {
                        // When there is a currency but no positive cost, the currency text alone
                        // replaces the "free" text.
                        details = this.Currency;
                    }
                }
            }
            if (details != "")
            {
                this.costFont.Write(cost, details, Color.White, 0, this.CostTextAlignment);
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Called when the size of the object changes.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="newSize">The new size of the object.</param>
        /// <param name="oldSize">The old size of the object.</param>
        private void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            // The scale is the ratio of new size to old size: a width going from 0.2 to 0.4
            // doubles every X offset and width. An old size of zero gives an infinite or NaN
            // scale.
            Size scale = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);

            goldRectangle.Position = goldRectangle.Position * (Point)scale;
            goldRectangle.Size = goldRectangle.Size * scale;
            costRectangle.Position = costRectangle.Position * (Point)scale;
            costRectangle.Size = costRectangle.Size * scale;
        }

        #endregion

        #region Xml

        /// <summary>
        /// Saves this object to xml.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="info">The information.</param>
        /// <returns>The created xml node.</returns>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // Create the btn node
            XmlNode btnNode = base.SaveToXml(parentNode, info);

            // These values are written only in a complete save, and always in invariant culture,
            // so the output is the same on any locale.
            if (info.Mode == LoadSaveMode.FullMode)
            {
                btnNode.AddAttribute(GoldProperty, this.Gold.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                btnNode.AddAttribute(CostProperty, this.Cost.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                btnNode.AddAttribute(GoldFontSizeProperty, this.GoldFontSize.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                btnNode.AddAttribute(CostFontSizeProperty, this.CostFontSize.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                btnNode.AddAttribute(GoldTextAlignmentProperty, ((int)this.GoldTextAlignment).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                btnNode.AddAttribute(CostTextAlignmentProperty, ((int)this.CostTextAlignment).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            }

            return btnNode;
        }

        /// <summary>
        /// Loads the object from xml.
        /// <para> Use this also to load the object from an already existing object.</para>
        /// This can be used for default objects.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="info">The information.</param>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Load common properties from base class
            base.LoadFromXml(node, info);

            // Every attribute must be present in a complete save. Parse throws if one is missing
            // or malformed. Setting the font sizes through their properties reloads the fonts.
            if (info.Mode == LoadSaveMode.FullMode)
            {
                this.Gold = long.Parse(node.GetAttribute(GoldProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                this.Cost = float.Parse(node.GetAttribute(CostProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                this.GoldFontSize = int.Parse(node.GetAttribute(GoldFontSizeProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                this.CostFontSize = int.Parse(node.GetAttribute(CostFontSizeProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                // Alignments are stored as their integer enum values, so reordering the enum
                // changes what saved files mean.
                this.GoldTextAlignment = (TextAlignmentType)int.Parse(node.GetAttribute(GoldTextAlignmentProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                this.CostTextAlignment = (TextAlignmentType)int.Parse(node.GetAttribute(CostTextAlignmentProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion

        #region Constants

        private const string GoldProperty = "Gold";
        private const string CostProperty = "Cost";
        private const string GoldFontSizeProperty = "GoldFontSize";
        private const string CostFontSizeProperty = "CostFontSize";
        private const string GoldTextAlignmentProperty = "GoldTextAlignment";
        private const string CostTextAlignmentProperty = "CostTextAlignment";

        #endregion

        #region Fields

        private int goldFontSize;
        private int costFontSize;
        private Rectangle goldRectangle;
        private Rectangle costRectangle;

        /// <summary>
        /// The font object which is used to write the text.
        /// </summary>
        private Font goldFont;

        /// <summary>
        /// The font object which is used to write the text.
        /// </summary>
        private Font costFont;

        #endregion
    }
}
