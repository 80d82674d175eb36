/*
 * Shows level, gold and soul counters over one background box that switches between a normal and a
 * premium material. Three centered labels show the values, and three design-less buttons, each a
 * third of the widget width, cover the box and forward clicks to the matching Clicked event. The
 * Layer and FontSize setters push changes to the materials and labels, which draw one layer above
 * the background. A size change rescales the labels in proportion and lays the buttons out again.
 * FontSize round-trips through XML only in instance mode.
 */
#region Using Statements

using System;
using System.Globalization;

using Delta.InputSystem;
using Delta.Rendering;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;

using Soulcraft.Engine;
using Soulcraft.Helpers;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;

#endregion

namespace Soulcraft.UI.Widgets
{
    public class BasicWidget : BaseWidget
    {
        #region Variables And Properties Declaration

        /// <summary>
        /// Attribute name shared by SaveToXml and LoadFromXml, so both sides read and write the
        /// same key.
        /// </summary>
        private const String FontSizeProperty = "FontSize";

        /// <summary>
        /// Starts at 24. OnSizeChanged scales the labels' font sizes directly without touching this
        /// field, so after a resize the labels can differ from it.
        /// </summary>
        private int fontSize;
        private int level;
        private long gold;
        private long soul;
        private bool isPremium;

        private Label levelLabel;
        private Label goldLabel;
        private Label soulLabel;

        private Button levelButton;
        private Button goldButton;
        private Button soulButton;

        private Material2DColored backgroundMaterial;
        private Material2DColored premiumBackgroundMaterial;

        public event ControlInputEvent ClickedLevel;

        public event ControlInputEvent ClickedGold;

        public event ControlInputEvent ClickedSoul;

        public override RenderLayer Layer
        {
            get { return base.Layer; }

            set
            {
                if (base.Layer != value)
                {
                    // Labels draw at value + 1, so value as an int may be at most 5. For example,
                    // 5 puts the labels at 6, while 6 throws before anything is changed.
                    if ((int)value + 1 > 6)
                        throw new Exception("Highest allowed basic widget drawlayer is Layer.Overlay");

                    base.Layer = value;

                    // Both materials follow the layer, so a later IsPremium swap keeps the
                    // background on the current layer.
                    this.premiumBackgroundMaterial.DrawLayer = value;
                    this.backgroundMaterial.DrawLayer = value;

                    this.levelLabel.Layer = value + 1;
                    this.goldLabel.Layer = value + 1;
                    this.soulLabel.Layer = value + 1;
                }
            }
        }

        public int FontSize
        {
            get { return this.fontSize; }
            set
            {
                // Pushes to the labels only on a real change. Setting the same size again does not
                // undo label sizes that a resize has scaled.
                if (this.fontSize != value)
                {
                    this.fontSize = value;

                    this.levelLabel.FontSize = this.fontSize;
                    this.goldLabel.FontSize = this.fontSize;
                    this.soulLabel.FontSize = this.fontSize;
                }
            }
        }

        public int Level
        {
            get { return this.level; }
            set
            {
                this.level = value;
                // Rewrites the label on every set, even when the value is unchanged.
                this.levelLabel.Text = this.level.ToString();
            }
        }

        public long Gold
        {
            get { return this.gold; }
            set
            {
                this.gold = value;
                // Unlike Level's plain ToString, gold text comes from ValueHelper.GetValue with 2
                // as its second argument. Soul below is formatted the same way.
                this.goldLabel.Text = ValueHelper.GetValue(this.gold, 2);
            }
        }

        public long Soul
        {
            get { return this.soul; }
            set
            {
                this.soul = value;
                this.soulLabel.Text = ValueHelper.GetValue(this.soul, 2);
            }
        }

        public bool IsPremium
        {
            get { return this.isPremium; }
            set
            {
                // If Design is null the flag still flips but no background is assigned, and a
                // later set to the same value will not retry.
                if (this.isPremium != value)
                {
                    this.isPremium = value;

                    if (this.isPremium)
                    {
                        if (this.Design != null)
                            this.Design.Background = this.premiumBackgroundMaterial;
                    }
                    else
                    {
                        if (this.Design != null)
                            this.Design.Background = this.backgroundMaterial;
                    }
                }
            }
        }

        #endregion // Variables And Properties Declaration

        #region Constructors

        public BasicWidget()
        {
            this.Identifier = "BasicWidget";
            // Written to the field rather than the property, because the setter touches the
            // labels, which do not exist yet.
            this.fontSize = 24;
            this.LocalArea = new Rectangle(0, 0, 0.43945312f, 0.078125f);
            this.isPremium = false;

            // The materials are created before any label or button so that the Layer setter and
            // IsPremium always find them.
            this.premiumBackgroundMaterial = new Material2DColored("LevelGoldSoulBoxPremium");
            this.premiumBackgroundMaterial.DrawLayer = this.Layer;
            this.backgroundMaterial = new Material2DColored("LevelGoldSoulBox");
            this.backgroundMaterial.DrawLayer = this.Layer;

            if (this.Design != null)
                this.Design.Background = this.backgroundMaterial;


            this.levelLabel = new Label();
            this.levelLabel.Position = new Point(0.055664062f, 0.0234375f);
            this.levelLabel.Size = new Size(0.046875f, 0.029296875f);
            this.levelLabel.FontSize = this.fontSize;
            this.levelLabel.TextAlignment = TextAlignmentType.Center;
            // One layer above the background so the text draws on top of the box.
            this.levelLabel.Layer = this.Layer + 1;
            base.Add(this.levelLabel);

            this.goldLabel = new Label();
            this.goldLabel.Position = new Point(0.16796875f, 0.0234375f);
            this.goldLabel.Size = new Size(0.09765625f, 0.029296875f);
            this.goldLabel.FontSize = this.fontSize;
            this.goldLabel.TextAlignment = TextAlignmentType.Center;
            this.goldLabel.Layer = this.Layer + 1;
            base.Add(this.goldLabel);

            this.soulLabel = new Label();
            this.soulLabel.Position = new Point(0.33496094f, 0.0234375f);
            this.soulLabel.Size = new Size(0.09472656f, 0.029296875f);
            this.soulLabel.FontSize = this.fontSize;
            this.soulLabel.TextAlignment = TextAlignmentType.Center;
            this.soulLabel.Layer = this.Layer + 1;
            base.Add(this.soulLabel);

            this.levelButton = new Button();
            // Each button gets a fresh design with no background, hover or disabled material, so
            // it acts only as an invisible click area.
            this.levelButton.Design = new UIElementDesign();
            this.levelButton.Design.Background = null;
            this.levelButton.Design.DisabledBackground = null;
            this.levelButton.Design.Hover = null;
            this.levelButton.Position = new Point(0f, 0f);
            // Each button is a third of the widget width. With the 0.43945312 width set above,
            // that is about 0.1465, with gold starting at one third and soul at two thirds.
            this.levelButton.Size = new Size(this.Size.Width / 3, this.Size.Height);
            this.levelButton.Clicked += OnLevelButtonClicked;
            base.Add(this.levelButton);

            this.goldButton = new Button();
            this.goldButton.Design = new UIElementDesign();
            this.goldButton.Design.Background = null;
            this.goldButton.Design.DisabledBackground = null;
            this.goldButton.Design.Hover = null;
            this.goldButton.Position = new Point(this.Size.Width / 3, 0f);
            this.goldButton.Size = new Size(this.Size.Width / 3, this.Size.Height);
            this.goldButton.Clicked += OnGoldButtonClicked;
            base.Add(this.goldButton);

            this.soulButton = new Button();
            this.soulButton.Design = new UIElementDesign();
            this.soulButton.Design.Background = null;
            this.soulButton.Design.DisabledBackground = null;
            this.soulButton.Design.Hover = null;
            this.soulButton.Position = new Point(this.Size.Width / 3 * 2, 0f);
            this.soulButton.Size = new Size(this.Size.Width / 3, this.Size.Height);
            this.soulButton.Clicked += OnSoulButtonClicked;
            base.Add(this.soulButton);

            // Runs the setters so every label has text from the start instead of staying empty.
            this.Level = 0;
            this.Gold = 0;
            this.Soul = 0;

            // Subscribed last, so the area set earlier in the constructor never triggers
            // rescaling.
            this.SizeChanged += OnSizeChanged;
        }

        #endregion // Constructors

        #region Soulcraft Overridden Methods

        public override void Preload()
        {
            base.Preload();

            // Both background materials are preloaded, whichever one is showing, so a premium
            // switch needs no late load.
            if (this.backgroundMaterial != null)
                Preloader.PreloadMaterial(this.backgroundMaterial.Name);

            if (this.premiumBackgroundMaterial != null)
                Preloader.PreloadMaterial(this.premiumBackgroundMaterial.Name);

            this.levelLabel.Preload();
            this.goldLabel.Preload();
            this.soulLabel.Preload();
        }

        private void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            // Per-axis ratio of new to old size. Doubling the width at the same height gives a
            // scale of (2, 1): label x positions and widths double, while font sizes, which scale
            // by height only, stay the same.
            Size scale = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);

            this.levelLabel.Position *= (Point)scale;
            this.levelLabel.Size *= scale;
            // The int cast truncates. For example, 24 scaled by 0.9 is 21.6 and becomes 21, and
            // repeated resizes compound the loss.
            this.levelLabel.FontSize = (int)(this.levelLabel.FontSize * scale.Height);
            this.goldLabel.Position *= (Point)scale;
            this.goldLabel.Size *= scale;
            this.goldLabel.FontSize = (int)(this.goldLabel.FontSize * scale.Height);
            this.soulLabel.Position *= (Point)scale;
            this.soulLabel.Size *= scale;
            this.soulLabel.FontSize = (int)(this.soulLabel.FontSize * scale.Height);

            // Buttons are rebuilt from the new size rather than scaled, so they always split the
            // widget into exact thirds.
            this.levelButton.Position = new Point(0f, 0f);
            this.levelButton.Size = new Size(newSize.Width / 3, newSize.Height);
            this.goldButton.Position = new Point(this.Size.Width / 3, 0f);
            this.goldButton.Size = new Size(newSize.Width / 3, newSize.Height);
            this.soulButton.Position = new Point(this.Size.Width / 3 * 2, 0f);
            this.soulButton.Size = new Size(newSize.Width / 3, newSize.Height);
        }

        private void OnLevelButtonClicked(BaseUIElement sender, Command e)
        {
            // With a subscriber, the widget itself (not the inner button) is passed as sender and
            // handling is left to that subscriber. With none, the command is still marked handled.
            if (this.ClickedLevel != null)
                this.ClickedLevel(this, e);
            else
                e.IsHandled = true;
        }

        private void OnGoldButtonClicked(BaseUIElement sender, Command e)
        {
            if (this.ClickedGold != null)
                this.ClickedGold(this, e);
            else
                e.IsHandled = true;
        }

        private void OnSoulButtonClicked(BaseUIElement sender, Command e)
        {
            if (this.ClickedSoul != null)
                this.ClickedSoul(this, e);
            else
                e.IsHandled = true;
        }

        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            Delta.Utilities.Xml.XmlNode node = base.SaveToXml(parentNode, info);

            // Only instance-mode saves carry FontSize. The invariant culture keeps the number
            // parseable by LoadFromXml regardless of locale.
            if (info.Mode == Delta.Utilities.Xml.LoadSaveMode.InstanceMode)
            {
                node.AddAttribute(FontSizeProperty, this.FontSize.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            return node;
        }

        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == Delta.Utilities.Xml.LoadSaveMode.InstanceMode)
            {
                // int.Parse throws if the attribute text is not an integer. Going through the
                // property pushes the loaded size to all three labels.
                this.FontSize = int.Parse(node.GetAttribute(FontSizeProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion // Overridden Methods
    }
}
