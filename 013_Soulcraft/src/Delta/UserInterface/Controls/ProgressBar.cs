/*
 * Draws a horizontal fill bar whose width follows Progress, a fraction clamped to 0..1, with a
 * centered text label and two optional overlay bands that highlight the latest drop or rise. The
 * Progress setter records how much was lost or gained and restarts a blend countdown.
 * UpdateControl then sizes each band from that amount times the remaining countdown, so the bands
 * shrink away, while HandleDirtyFlag resizes the fill itself. The child panels are created in the
 * constructor unless the control is built from content. In that case AssignReferences must find
 * them by identifier before updates run.
 */
using System.Globalization;
using BralaVan;
using Delta.InputSystem;
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

using Delta.Utilities.Xml;

namespace Delta.UserInterface.Controls
{
    /// <summary>
    /// Basic hierarchical ui element which can contain further elements.
    /// </summary>
    [System.ComponentModel.DisplayName("ProgressBar")]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    [Android.Runtime.Preserve(AllMembers = true)]
    public class ProgressBar : Panel
    {
        #region Properties

        private const string BackgroundColorProperty = "BackgroundColor";
        /// <summary>
        /// These names are the XML attribute keys that SaveToXml writes and LoadFromXml reads, so
        /// renaming one stops previously saved layouts from loading that value.
        /// </summary>
        private const string ProgressColorProperty = "ProgressColor";
        private const string NegativeProgressColorProperty = "NegativeProgeressColor";
        private const string BlendTimeProperty = "BlendTime";
        private const string TextAlignmentProperty = "TextAlignment";
        private const string FontSizeProperty = "FontSize";
        /// <summary>
        /// Backing field; Color.Unused here means the control has no background material at all.
        /// </summary>
        private Delta.Utilities.Datatypes.Color backgroundColor;
        /// <summary>
        /// The background color of the control represented as byte values for RGBA.
        /// </summary>
        public Delta.Utilities.Datatypes.Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }

            set
            {
                if (backgroundColor != value)
                {
                    backgroundColor = value;

                    // Unused removes the background material entirely. Any other color creates a
                    // single Stretch material on first use and afterwards only recolors it.
                    if (backgroundColor == Delta.Utilities.Datatypes.Color.Unused)
                    {
                        DefaultMaterial = null;
                    }
                    else
                    {
                        if (DefaultMaterial == null)
                        {
                            DefaultMaterial = new Material("Stretch");
                        }

                        DefaultMaterial.BlendColor = backgroundColor;
                    }
                }
            }
        }

        private Delta.Utilities.Datatypes.Color progressColor; // Progress bar color represented as byte values for RGBA.

        /// <summary>
        /// Property of the progress bar color represented as byte values for RGBA.
        /// </summary>
        public Delta.Utilities.Datatypes.Color ProgressColor
        {
            get
            {
                return progressColor;
            }

            set
            {
                if (progressColor != value)
                {
                    progressColor = value;
                    
                    // The panel is null until the constructor creates it or AssignReferences finds
                    // it, so a color set before then is only stored in the field.
                    if (progressPanel != null)
                    {
                        progressPanel.DefaultMaterial.BlendColor = progressColor;
                    }                    
                }
            }
        }

        private Delta.Utilities.Datatypes.Color negativeProgressColor;

        /// <summary>
        /// Property of the negative progress bar (decreasing bar) color represented as byte values for RGBA.
        /// </summary>
        public Delta.Utilities.Datatypes.Color NegativeProgressColor
        {
            get
            {
                return negativeProgressColor;
            }

            set
            {
                if (negativeProgressColor != value)
                {
                    negativeProgressColor = value;

                    if (negativeProgressPanel != null)
                    {
                        negativeProgressPanel.DefaultMaterial.BlendColor = negativeProgressColor;
                    }
                }
            }
        }

        private Delta.Utilities.Datatypes.Color positiveProgressColor;

        /// <summary>
        /// Property of the positive progress bar (increasing bar) color represented as byte values for RGBA.
        /// </summary>
        public Delta.Utilities.Datatypes.Color PositiveProgressColor
        {
            get
            {
                return positiveProgressColor;
            }

            set
            {
                if (positiveProgressColor != value)
                {
                    positiveProgressColor = value;

                    if (positiveProgressPanel != null)
                    {
                        positiveProgressPanel.DefaultMaterial.BlendColor = positiveProgressColor;
                    }
                }
            }
        }

        /// <summary>
        /// Whether or not the background should change to the negative value color if it decreases.
        /// </summary>
        public bool EnableNegativeProgress { get; set; }

        /// <summary>
        /// Whether or not the background should change to the positive value color if it increases.
        /// </summary>
        public bool EnablePositiveProgress { get; set; }

        /// <summary>
        /// Stays within 0..1 because only the clamping setter writes it.
        /// </summary>
        private float progress;

        /// <summary>
        /// Property of the progress percent.
        /// </summary>
        public float Progress
        {
            get
            {
                return progress;
            }

            set
            {
                // Clamp value between 0 and 1 (0% to 100%)
                if (value > 1)
                {
                    value = 1;
                }
                else if (value < 0)
                {
                    value = 0;
                }

                // The band bookkeeping runs only on a real change, but dirtyFlag is raised either
                // way so HandleDirtyFlag refreshes the fill width.
                if (progress != value)
                {
                    lastProgress = progress;

                    progress = value;

                    // The lost amount is added to whatever band is still showing, capped at the
                    // empty space right of the fill. Example: a drop from 0.8 to 0.5 with no band
                    // running gives min(0.5, 0 + 0.3) = 0.3; a further drop to 0.4 while 0.2 is
                    // still shown gives min(0.6, 0.2 + 0.1) = 0.3.
                    negativeProgress = MathHelper.Min(1.0f - progress, currentNegativeProgress + MathHelper.Clamp(lastProgress - progress, 0, 1.0f));

                    // Gains accumulate the same way; on a drop the clamp yields 0, so the visible
                    // positive band is kept. Example: 0.5 to 0.7 with nothing showing gives
                    // max(0.2, 0 + 0.2) = 0.2.
                    positiveProgress = MathHelper.Max(progress - lastProgress, currentPositiveProgress + MathHelper.Clamp(progress - lastProgress, 0, 1.0f));
                    
                    currentPositiveProgress = positiveProgress;
                    currentNegativeProgress = negativeProgress;
                    // Restarting the countdown redraws the bands at their amount times BlendTime,
                    // which is the full amount with the default BlendTime of 1.
                    currentBlendTime = BlendTime;
                }

                dirtyFlag = true;
            }
        }

        // Progression from last progress to current progress
        private float lastProgress;

        // Reduction of progress
        private float negativeProgress;

        // Positive progress
        private float positiveProgress;

        /// <summary>
        /// Property of negative progress blend time. This is the time it takes to blend from the old progress bar to the new progress bar.
        /// </summary>
        public float BlendTime
        {
            get;
            set;
        }


        /// <summary>
        /// Remaining blend time. UpdateControl subtracts Time.Delta from it while it is positive,
        /// and hides the bands once it is zero or below.
        /// </summary>
        private float currentBlendTime;

        /// <summary>
        /// Progress panel
        /// </summary>
        protected Panel progressPanel;

        /// <summary>
        /// Width fraction of the decrease band as last drawn; the Progress setter builds on it when
        /// another drop arrives during a blend.
        /// </summary>
        private float currentNegativeProgress;

        /// <summary>
        /// Negative progress panel (decreasing bar)
        /// </summary>
        protected Panel negativeProgressPanel;

        /// <summary>
        /// Width fraction of the increase band as last drawn, accumulated the same way by the
        /// Progress setter.
        /// </summary>
        private float currentPositiveProgress;

        /// <summary>
        /// Positive progress panel
        /// </summary>
        protected Panel positiveProgressPanel;

        /// <summary>
        /// The inner text label of the progress bar.
        /// </summary>
        public Label TextLabel
        {
            get;
            protected set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public ProgressBar() : this(false)
        {
        }

        /// <summary>
        /// Basic constructor.
        /// </summary>
        /// <param name="constructFromContent">Sets if the object should be constructed from XML content ot not (default=false)</param>
        public ProgressBar(bool constructFromContent) : base(constructFromContent)
        {
            Identifier = "ProgressWidget";

            // The field and the material are set together, so the BackgroundColor setter starts
            // from a consistent state.
            DefaultMaterial = null;
            backgroundColor = Delta.Utilities.Datatypes.Color.Unused;

            Size = new Delta.Utilities.Datatypes.Size(0.2f, 0.05f);

            BlendTime = 1.0f;
            EnableNegativeProgress = false;
        
            // The colors go straight into the fields so the panels built below pick them up in
            // their materials; positiveProgressColor keeps its default value.
            progressColor = Delta.Utilities.Datatypes.Color.Red;
            negativeProgressColor = Delta.Utilities.Datatypes.Color.Yellow;

            // Panel for the progression
            if (!constructFromContent)
            {
                // Code-built bars create their children here; content-loaded bars get them from
                // the loaded hierarchy through AssignReferences.
                progressPanel = new Panel
                {
                    DefaultMaterial = new Material("Stretch")
                    {
                        BlendColor = progressColor
                    },
                    Size = new Delta.Utilities.Datatypes.Size(0.2f, 0.05f),
                    Identifier = "ProgressPanel",
                    Dynamic = true,
                    HandleInput = false
                };

                Add(progressPanel);
                
                // Label for the text
                TextLabel = new Label
                {
                    TextHorizontalAlignment = HorizontalAlignmentType.Center,
                    TextVerticalAlignment = VerticalAlignmentType.Center,
                    HorizontalAlignment = HorizontalAlignmentType.Strech,
                    VerticalAlignment = VerticalAlignmentType.Strech,
                    Identifier = "TextLabel",
                    Dynamic = true,
                    HandleInput = false,
                    Layer = 1
                };
                TextLabel.DefaultMaterial = null;
                TextLabel.Text = "";

                Add(TextLabel);

                // Panel for the negativet progression
                negativeProgressPanel = new Panel
                {
                    DefaultMaterial = new Material("Stretch")
                    {
                        BlendColor = negativeProgressColor
                    },
                    Size = new Delta.Utilities.Datatypes.Size(0.2f, 0.05f),
                    HorizontalAlignment = HorizontalAlignmentType.Left,
                    Identifier = "NegativeProgressPanel",
                    Dynamic = true,
                    HandleInput = false,
                    Visible = false
                };

                // Both bands start hidden and left-aligned; UpdateControl shows them and positions
                // them through their left margin.
                Add(negativeProgressPanel);

                // Panel for the positive progression
                positiveProgressPanel = new Panel
                {
                    DefaultMaterial = new Material("Stretch")
                    {
                        BlendColor = positiveProgressColor
                    },
                    Size = new Delta.Utilities.Datatypes.Size(0.2f, 0.05f),
                    HorizontalAlignment = HorizontalAlignmentType.Left,
                    Identifier = "PositiveProgressPanel",
                    Dynamic = true,
                    HandleInput = false,
                    Visible = false
                };

                Add(positiveProgressPanel);
            }

            // This goes through the setter, but progress is already 0, so it only raises
            // dirtyFlag; the blend state is zeroed explicitly below.
            Progress = 0.0f;
            lastProgress = 0.0f;

            currentBlendTime = 0.0f;
        
            negativeProgress = 0.0f;
            positiveProgress = 0.0f;

            currentNegativeProgress = 0.0f;
            currentPositiveProgress = 0.0f;
        }

        /// <summary>
        /// Fully aborts the current negative/positive progress blending.
        /// </summary>
        public void Reset()
        {
            // Zeroing the countdown hides both bands on the next update. Zeroing the current
            // widths keeps the next change from adding onto the aborted band.
            currentPositiveProgress = 0.0f;
            currentNegativeProgress = 0.0f;
            currentBlendTime = 0.0f;
        }

        #endregion

        #region Methods

        #region Update

        protected internal override void HandleDirtyFlag()
        {
            base.HandleDirtyFlag();

            // The fill width is the drawn width times progress, e.g. 0.2 × 0.4 = 0.08 at 40%; its
            // height matches the bar.
            progressPanel.Size = new Delta.Utilities.Datatypes.Size(DrawArea.Width * progress, DrawArea.Height);
        }

        /// <summary>
        /// Does the actual update of the ui control.
        /// </summary>
        protected override void UpdateControl()
        {
            base.UpdateControl();

            // The decrease band is negativeProgress scaled by the remaining countdown. With
            // BlendTime 1, a 0.3 drop starts 0.3 wide and is 0.15 wide once currentBlendTime has
            // fallen to 0.5.
            if (EnableNegativeProgress)
            {
                if (currentBlendTime > 0)
                {
                    negativeProgressPanel.Visible = true;

                    currentNegativeProgress = negativeProgress * currentBlendTime;

                    negativeProgressPanel.Size = new Delta.Utilities.Datatypes.Size(DrawArea.Width * currentNegativeProgress, DrawArea.Height);
                    // A left margin equal to the fill width pins the band's left edge to the end
                    // of the fill, over the part just lost.
                    negativeProgressPanel.Margin = new Margin(progressPanel.Size.Width, 0, 0, 0);
                }
                else
                {
                    negativeProgressPanel.Visible = false;
                }
            }

            if (EnablePositiveProgress)
            {
                if (currentBlendTime > 0)
                {
                    positiveProgressPanel.Visible = true;

                    currentPositiveProgress = positiveProgress * currentBlendTime;

                    positiveProgressPanel.Size = new Delta.Utilities.Datatypes.Size(DrawArea.Width * currentPositiveProgress, DrawArea.Height);
                    // The margin is the fill width minus the band's own width, so the band ends
                    // where the fill ends and overlays the newly gained part.
                    positiveProgressPanel.Margin = new Margin(progressPanel.Size.Width - positiveProgressPanel.Size.Width, 0, 0, 0);
                }
                else
                {
                    positiveProgressPanel.Visible = false;
                }
            }
            else
            {
                // While positive bands are disabled the panel is kept hidden; the null check
                // covers content-built bars before AssignReferences has run.
                if (positiveProgressPanel != null)
                {
                    positiveProgressPanel.Visible = false;
                }
            }

            // Both bands share this one countdown, which stops decreasing once it is no longer
            // positive.
            if (currentBlendTime > 0)
            {
                currentBlendTime -= Time.Delta;
            }
        }

        #endregion

        #region XML

        public override Delta.Utilities.Xml.XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode xmlNode = base.SaveToXml(parentNode, info);

            // Colors and blend time are stored only in instance mode. Numbers use the invariant
            // culture so the same decimal separator is written and read on any system locale.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                xmlNode.AddAttribute(ProgressColorProperty, ProgressColor.ToString());
                xmlNode.AddAttribute(NegativeProgressColorProperty, NegativeProgressColor.ToString());
                xmlNode.AddAttribute(BlendTimeProperty, BlendTime.ToString(NumberFormatInfo.InvariantInfo));
            }

            return xmlNode;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // Each attribute is parsed without a fallback, and the property setters push the
                // loaded colors into any panels already present.
                ProgressColor = Delta.Utilities.Datatypes.Color.FromString(node.GetAttribute(ProgressColorProperty, false));
                NegativeProgressColor = Delta.Utilities.Datatypes.Color.FromString(node.GetAttribute(NegativeProgressColorProperty, false));
                BlendTime = float.Parse(node.GetAttribute(BlendTimeProperty, false), NumberFormatInfo.InvariantInfo);
            }
        }

        /// <summary>
        /// Assigns all class variables for this control.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            // Rebinds the child fields by the identifiers given in the constructor, which is how
            // content-built bars get their panels. HandleDirtyFlag uses progressPanel without a
            // null check, so it must be found.
            progressPanel = this.GetChild<Panel>("ProgressPanel", true);
            ProgressColor = ProgressColor;
            negativeProgressPanel = this.GetChild<Panel>("NegativeProgressPanel", true);
            positiveProgressPanel = this.GetChild<Panel>("PositiveProgressPanel", true);
            NegativeProgressColor = NegativeProgressColor;
            PositiveProgressColor = PositiveProgressColor;

            TextLabel = this.GetChild<Label>("TextLabel", true);
        }

        #endregion

        #endregion
    }
}
