/*
 * Defines a progress bar widget built from three child labels: a progress bar, a negative-progress
 * bar and a text label, drawn one and two layers above the widget. The Progress setter clamps the
 * value and works out how much of the bar was lost when progress drops, then starts a blend timer.
 * Update, called each frame, resizes and positions the bars from progress, padding and the
 * Gradient direction. While EnableNegativeProgress is on, Update also counts the blend timer down
 * to shrink the negative bar. OnSizeChanged refits the labels when the widget is resized. Save and
 * load extend the base attributes with colors, blend time, gradient, font size and text alignment.
 */
using System;
using System.Globalization;
using Soulcraft.Engine;
using Soulcraft.UI.Labels;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using LoadSaveMode = Delta.Utilities.Xml.LoadSaveMode;
using Time = BralaVan.Time;
using XmlInfo = Delta.Utilities.Xml.XmlInfo;
using XmlNode = Delta.Utilities.Xml.XmlNode;
using Delta.Utilities.Helpers;

namespace Soulcraft.UI.Widgets
{

    public class ProgressWidget : BaseWidget
    {

        #region KEYWORDS & PROPERTIES

        /// <summary>
        /// Attribute names shared by SaveToXml and LoadFromXml. Changing one string stops existing
        /// data from loading that value.
        /// </summary>
        private const string BackgroundColorProperty = "BackgroundColor";
        private const string ProgressColorProperty = "ProgressColor";
        private const string NegativeProgressColorProperty = "NegativeProgeressColor";
        private const string BlendTimeProperty = "BlendTime";
        private const string GradientProperty = "Gradient";
        private const string TextAlignmentProperty = "TextAlignment";

        private const string FontSizeProperty = "FontSize";

        #endregion KEYWORDS & PROPERTIES

        #region MEMBERS

        private Color backgoundColor;
        private Color progressColor;
        //Negative progress color you might use if a progress value did increase from more than 0 to exactly lets say 0.3f and then decreased to exactly lets say =< 0.25f (incase of editor gui skin test window red = (1 - positive same progress aas other progress) )
        private Color negativeProgressColor;

        /// <summary>
        /// Current progress, kept within 0 to 1 by the Progress setter. The constructor starts it
        /// at 0.5.
        /// </summary>
        private float progress;
        private string text;
        private TextAlignmentType textAlignment;
        private int fontSize;

        protected Label progressLabel;
        //Negative progress you might use if a progress value did increase from more than 0 to exactly lets say 0.3f and then decreased to exactly lets say =< 0.25f (incase of editor gui skin test window '= (1 - positive same progress as other progress) ') ;)
        protected Label negativeProgressLabel;
        protected Label textLabel;
        /// <summary>
        /// Progress value before the latest change. Update keeps recomputing the bars while it
        /// differs from progress.
        /// </summary>
        private float lastProgress;
        /// <summary>
        /// Fraction of the inner width lost by the latest drop in progress, capped so that progress
        /// plus this value never exceeds 1.
        /// </summary>
        private float negativeProgress;
        /// <summary>
        /// Seconds left for the negative bar. Reset to BlendTime on every progress change and
        /// reduced by Time.Delta in Update.
        /// </summary>
        private float currentBlendTime;
        //This is the currently actual negative progress
        private float currentNegativeProgress;

        /// <summary>
        /// Insets subtracted from the widget size in Update when sizing and placing the bars. They
        /// are all zero in this class, and derived widgets can set them.
        /// </summary>
        protected float paddingLeft;
        protected float paddingRight;
        protected float paddingTop;
        protected float paddingBottom;

        //This is because progress may not get updated in the first frame
        private bool firstProgressSet;

        #endregion MEMBERS

        #region PUBLIC

        /// <summary>
        /// Determines the draw order of the widget, this parameter is inherited to the children
        /// </summary>
        public override RenderLayer Layer { get { return base.Layer; }
            // Children take the layers above the widget: both bars at value + 1 and the text at
            // value + 2. Any value whose + 2 passes OverlayText is therefore rejected before
            // anything is changed.
            set
            {
                if (base.Layer != value)
                {
                    if(value + 2 > RenderLayer.OverlayText)
                        throw new System.Exception("Highest allowed progress widget drawlayer is Layer.Text");

                    base.Layer = value;

                    progressLabel.Layer = value + 1;
                    negativeProgressLabel.Layer = value + 1;
                    textLabel.Layer = value + 2;
                }
            }
        }

        /// <summary>
        /// Replaces the whole background material with a new colored one on the current layer,
        /// rather than tinting the existing material.
        /// </summary>
        public virtual Color BackgroundColor { get { return backgoundColor; } set { if (backgoundColor != value) { backgoundColor = value; if (Design != null) Design.Background = new Material2DColored(backgoundColor) { DrawLayer = Layer }; } } }

        /// <summary>
        /// Tints the progress label's background material. The tint only applies when that label's
        /// design is a TextControlDesign.
        /// </summary>
        public Color ProgressColor { get { return progressColor; } set { if (progressColor != value) { progressColor = value; TextControlDesign progressDesign = progressLabel.Design as TextControlDesign; if (progressDesign != null) progressDesign.Background.BlendColor = progressColor; } } }
        //if true negative progress will be shown between up edge of last progress (or negative progress at his state if blendtime for negativeprogress is > 0.f) to actual progress
        public Color NegativeProgressColor { get { return negativeProgressColor; } set { if (negativeProgressColor != value) { negativeProgressColor = value; TextControlDesign negativeProgressDesign = negativeProgressLabel.Design as TextControlDesign; if (negativeProgressDesign != null) negativeProgressDesign.Background.BlendColor = negativeProgressColor; } } }

        /// <summary>
        /// When off, Update hides the negative bar and does not count down the blend time.
        /// </summary>
        public bool EnableNegativeProgress { get; set; }

        /// <summary>
        /// Progress between 0.0f and 1.0f
        /// </summary>
        public float Progress
        {
            get { return progress; }
            set
            {
                // Out-of-range values are clamped, not rejected: 1.4 becomes 1 and -0.2 becomes 0.
                if (value > 1.0f)
                    value = 1.0f;
                else if (value < 0.0f)
                    value = 0.0f;

                if (progress != value)
                {
                    // Example: progress 0.5 with no negative bar, set to 0.3. The drop is
                    // clamp(0.5 - 0.3) = 0.2, so negativeProgress = min(1 - 0.3, 0 + 0.2) = 0.2,
                    // and the blend timer restarts at BlendTime. If progress then rises to 0.9,
                    // the drop clamps to 0, so negativeProgress = min(0.1, 0.2) = 0.1, which keeps
                    // the bar inside the remaining width.
                    lastProgress = progress;
                    progress = value;

                    //THIS WAY WE AVOID NEGATIVEPROGRESS REACHING UNITS OVER 1.0f
                    //MAKE ONLY NEGATE LEFT PROGRESS BLANK AND BLEND CHANGES TO THIS, AND NOT PROGRESS CHANGING BACKWARDS
                    negativeProgress = Delta.Utilities.Helpers.MathHelper.Min(1.0f - progress, currentNegativeProgress + Delta.Utilities.Helpers.MathHelper.Clamp((lastProgress - progress), 0.0f, 1.0f));

                    currentNegativeProgress = negativeProgress;

                    //This is for every progress change new blendtime
                    currentBlendTime = BlendTime;
                }

                // On the first set after construction or Reset, all blend state is cleared and
                // lastProgress is set equal to progress, so no negative bar appears. Update runs
                // at once so the bar is laid out before it is first drawn. This branch runs even
                // when the value did not change.
                if (firstProgressSet)
                {
                    progress = value;
                    lastProgress = value;
                    negativeProgress = 0.0f;
                    currentBlendTime = 0;
                    currentNegativeProgress = 0;

                    Update();

                    firstProgressSet = false;
                }
            }
        }
        /// <summary>
        /// Time needed for the negative progress to hide, this is because a negative progress is e.g. important in the editor gui skin test page, so when the progress value drops the left progress bar with a red color is a negative progress
        /// </summary>
        public float BlendTime { get; set; }

        /// <summary>
        /// Fill direction used by Update: LeftRight grows from the left edge, RightLeft from the
        /// right edge.
        /// </summary>
        public Gradient Gradient { get; set; }

        /// <summary>
        /// Text, TextAlignment and FontSize copy each changed value straight to the text label.
        /// </summary>
        public string Text { get { return text; } set { if (text != value) { text = value; textLabel.Text = text; } } }
        public TextAlignmentType TextAlignment { get { return textAlignment; } set { if (textAlignment != value) { textAlignment = value; textLabel.TextAlignment = value; } } }

        public int FontSize { get { return fontSize; } set { if (fontSize != value) { fontSize = value; textLabel.FontSize = fontSize; } } }
        #endregion PUBLIC

        #region ProgressWidget()

        /// <summary>
        /// ProgressWidget constructor
        /// </summary>
        public ProgressWidget()
        {
            // The label defaults are set before the labels are created, because the labels read
            // fontSize, textAlignment and the layer at creation. firstProgressSet starts true so
            // the first Progress assignment lays the bar out cleanly.
            Identifier = "ProgressWidget";

            text = "";
            textAlignment = TextAlignmentType.Center;

            BlendTime = 1.0f;

            Gradient = Widgets.Gradient.LeftRight;

            EnableNegativeProgress = false;

            fontSize = 24;

            LocalArea = new Rectangle(0.0f, 0.0f, 0.5f, 0.029296875f);

            paddingLeft = 0.0f;
            paddingRight = 0.0f;
            paddingTop = 0.0f;
            paddingBottom = 0.0f;

            firstProgressSet = true;

            backgoundColor = Color.Black;

            if (Design != null)
                Design.Background = new Material2DColored(backgoundColor) { DrawLayer = Layer };

            progressColor = Color.White;

            // Starts at zero size. Update sets the real width from progress, and OnSizeChanged
            // sets the full size when the widget is resized.
            progressLabel = new Label()
            {
                MinSize = Size.Zero,
                Size = Size.Zero
            };
            TextControlDesign progressDesign = progressLabel.Design as TextControlDesign;
            if (progressDesign != null)
            {
                // Both bars use the "Stretch" material tinted by a blend color. GetPreloadData
                // registers that material.
                progressDesign.Background = new Material2DColored("Stretch");
                progressDesign.Background.BlendColor = progressColor;
            }
            progressLabel.Layer = Layer + 1;
            Add(progressLabel);

            negativeProgressColor = Color.Red;
            negativeProgressLabel = new Label()
            {
                MinSize = Size.Zero,
                Size = Size.Zero
            };
            TextControlDesign negativeProgressDesign = negativeProgressLabel.Design as TextControlDesign;
            if (negativeProgressDesign != null)
            {
                negativeProgressDesign.Background = new Material2DColored("Stretch");
                negativeProgressDesign.Background.BlendColor = negativeProgressColor;
            }
            negativeProgressLabel.Layer = Layer + 1;
            Add(negativeProgressLabel);

            // Created at the widget's current size, one layer above the bars.
            textLabel = new Label()
            {
                Size = LocalArea.Size,
                FontSize = fontSize,
                TextAlignment = textAlignment,
                Layer = Layer + 2
            };
            Add(textLabel);

            // Keeps the labels fitted to the widget whenever its size changes.
            SizeChanged += OnSizeChanged;

            // lastProgress differs from progress here, so the first Update lays out the bar even
            // before Progress is assigned.
            progress = 0.5f;
            lastProgress = 0.0f;
            currentBlendTime = 0.0f;

            negativeProgress = 0.0f;
            currentNegativeProgress = 0.0f;
        }

        #endregion ProgressWidget()

        #region Preload()

        /// <summary>
        /// Preloads the background and then each child label.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            progressLabel.Preload();
            negativeProgressLabel.Preload();
            textLabel.Preload();
        }

        #endregion Preload()

        #region GetPreloadData(PreloadData data)

        /// <summary>
        /// Adds the base and child label data, plus the "Stretch" material used by both bar labels.
        /// </summary>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            progressLabel.GetPreloadData(data);
            negativeProgressLabel.GetPreloadData(data);
            textLabel.GetPreloadData(data);
            data.AddMaterial("Stretch");
        }

        #endregion GetPreloadData(PreloadData data)

        #region Reset()

        /// <summary>
        /// Makes the next Progress assignment snap immediately, without any negative bar blending.
        /// </summary>
        public void Reset()
        {
            firstProgressSet = true;
        }

        #endregion Reset()

        #region Update()

        /// <summary>
        /// Work is skipped only when progress is unchanged since the last set, negative progress is
        /// off, and no first set is pending.
        /// </summary>
        protected internal override void Update()
        {
            base.Update();

            if (progress != lastProgress || EnableNegativeProgress || firstProgressSet)
            {
                // Bar width is the inner width times progress. Example: width 0.5 with zero
                // padding and progress 0.3 gives 0.15, at full inner height.
                progressLabel.Size = new Size((Size.Width - paddingLeft - paddingRight) * progress, Size.Height - paddingTop - paddingBottom);

                if (EnableNegativeProgress)
                {
                    // While time remains, the negative bar is drawn at the current fraction, then
                    // the timer drops by the frame time. The fraction is recomputed as
                    // negativeProgress times the remaining time, so the bar shrinks as the timer
                    // runs down. Example: negativeProgress 0.2 with 0.5 s left gives 0.1.
                    if (currentBlendTime > 0.0f)
                    {
                        negativeProgressLabel.Size = new Size((Size.Width - paddingLeft - paddingRight) * currentNegativeProgress, Size.Height - paddingTop - paddingBottom);

                        currentBlendTime -= Time.Delta;

                        currentNegativeProgress = negativeProgress * currentBlendTime;
                    }
                    else
                    {
                        // Once the timer runs out, the negative bar collapses to zero size and the
                        // stored drop is cleared.
                        negativeProgressLabel.Size = Size.Zero;
                        negativeProgress = 0.0f;
                    }
                }

                //IF PROGRESS GETS CHANGED THE FIRST TIME  BEFORE UI DRAWN, IT WOULD BE SHOWN ON UPPER RIGHT CORNER, SO FIX THE LINE BELOW TO KEEP IT SHOWING UP LEFT CORNER
                if (progressLabel.Size.Width > 0.0f || (currentBlendTime > 0.0f && EnableNegativeProgress))
                {
                    // Positions are set only when the progress bar has width, or when a negative
                    // blend is running. A bar that is empty at first layout would otherwise be
                    // placed at the upper right corner. In LeftRight mode the negative bar sits
                    // directly right of the progress bar, covering the area that was just lost.
                    if (Gradient == Gradient.LeftRight)
                    {
                        progressLabel.Position = new Point(paddingLeft, paddingTop);
                        if (EnableNegativeProgress)
                        {
                            negativeProgressLabel.State = ControlState.Enabled;
                            negativeProgressLabel.Position = new Point(progressLabel.Size.Width + paddingLeft, paddingTop);
                        }
                        else
                        {
                            negativeProgressLabel.State = ControlState.Invisible;
                        }
                    }
                    else if (Gradient == Widgets.Gradient.RightLeft)
                    {
                        // Right-aligned: x is the inner width minus the bar width. The negative
                        // bar is placed immediately left of it.
                        progressLabel.Position = new Point(Size.Width - paddingLeft - paddingRight - progressLabel.Size.Width, paddingTop);
                        if (EnableNegativeProgress)
                        {
                            negativeProgressLabel.State = ControlState.Enabled;
                            negativeProgressLabel.Position = new Point(progressLabel.Position.X - negativeProgressLabel.Size.Width, paddingTop);
                        }
                        else
                        {
                            negativeProgressLabel.State = ControlState.Invisible;
                        }
                    }
                }
            }
        }

        #endregion Update()

        #region OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)

        /// <summary>
        /// The text label is made twice the widget height and shifted up by half the widget height,
        /// so it stays centered vertically. Both bars are set to the full new size, and Update then
        /// narrows the progress bar to its real width.
        /// </summary>
        protected virtual void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            textLabel.Size = new Size(newSize.Width, newSize.Height * 2);
            textLabel.Position = new Point(0, newSize.HeightHalf - textLabel.Size.HeightHalf);

            progressLabel.Size = newSize;
            negativeProgressLabel.Size = newSize;
        }

        #endregion OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)

        #region SaveToXml(XmlNode parentNode, XmlInfo info)

        /// <summary>
        /// Base attributes are written first. In instance mode, colors are added through their
        /// string form and the numbers and enums as invariant-culture integers or floats.
        /// </summary>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            //CALL BASE SKIN ITEM SAVE VALUES
            XmlNode node = base.SaveToXml(parentNode, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                node.AddAttribute(BackgroundColorProperty, BackgroundColor.ToString());
                node.AddAttribute(ProgressColorProperty, ProgressColor.ToString());
                node.AddAttribute(NegativeProgressColorProperty, NegativeProgressColor.ToString());

                node.AddAttribute(BlendTimeProperty, BlendTime.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(GradientProperty, ((int)Gradient).ToString(CultureInfo.InvariantCulture.NumberFormat));

                node.AddAttribute(FontSizeProperty, FontSize.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(TextAlignmentProperty, ((int)TextAlignment).ToString(CultureInfo.InvariantCulture.NumberFormat));

            }

            return node;
        }

        #endregion SaveToXml(XmlNode parentNode, XmlInfo info)
        #region LoadFromXml(XmlNode node, XmlInfo info)

        /// <summary>
        /// Base values are loaded first. Every property is then set through its setter, so the
        /// colors, text alignment and font size reach the child labels and the background material.
        /// int.Parse and float.Parse throw on text they cannot parse.
        /// </summary>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                //READ MEMBER FROM XML FILE
                BackgroundColor = Color.FromString(node.GetAttribute(BackgroundColorProperty, false));
                ProgressColor = Color.FromString(node.GetAttribute(ProgressColorProperty, false));
                NegativeProgressColor = Color.FromString(node.GetAttribute(NegativeProgressColorProperty, false));

                BlendTime = float.Parse(node.GetAttribute(BlendTimeProperty, false), CultureInfo.InvariantCulture.NumberFormat);
                Gradient = (Gradient)int.Parse(node.GetAttribute(GradientProperty, false), CultureInfo.InvariantCulture.NumberFormat);

                FontSize = int.Parse(node.GetAttribute(FontSizeProperty, false), CultureInfo.InvariantCulture.NumberFormat);
                TextAlignment = (TextAlignmentType)int.Parse(node.GetAttribute(TextAlignmentProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion LoadFromXml(XmlNode node, XmlInfo info)
    }
}
