using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Interfaces;

namespace Soulcraft.UI.Widgets
{
    /// <summary>
    /// Class for the experience widget which will be shown on the hud and further
    /// displays the current progress in the leveling process
    /// </summary>
    public class ExperienceWidget : ProgressWidget
    {
        #region Members
        private Material2DColored background;
        #endregion

        #region Properties
        /// <summary>
        /// Property for setting/getting the layer on which the control should be drawn
        /// </summary>
        public override RenderLayer Layer
        {
            get { return base.Layer; }
            set
            {
                if (base.Layer != value)
                {
                    base.Layer = value;

                    background.DrawLayer = value;
                }
            }
        }

        /// <summary>
        /// Property for disabling the background color setter for this widget
        /// because we do not want the setter to be available for this type
        /// of progress widget
        /// </summary>
        public override Color BackgroundColor
        {
            get { return base.BackgroundColor; }
            set { }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ExperienceWidget() :
            base()
        {
            // Everything below assumes the base class has already created the labels and padding
            // fields that OnSizeChanged rescales.
            Identifier = "ExperienceWidget";
            LocalArea = new Rectangle(0, 0, 0.234375f, 0.029296875f);
            ProgressColor = Color.Purple;
            // The base background is removed because the XPBar material drawn in DrawControl takes
            // its place.
            if (Design != null)
                Design.Background = null;

            // The material starts on the widget's current layer; the Layer setter keeps the two in
            // step afterwards.
            background = new Material2DColored("XPBar") { DrawLayer = Layer };

            // Paddings are fractions of the screen that inset the progress fill from the bar's
            // frame; OnSizeChanged rescales them.
            paddingLeft = paddingRight = 0.0087890625f;
            paddingTop = paddingBottom = 0.005859375f;
        }

        #region Methods
        public override void Preload()
        {
            base.Preload();

            Preloader.PreloadMaterial(background.Name);
        }

        protected override void DrawControl()
        {
            // The frame is drawn before base.DrawControl so the progress fill appears on top of
            // it.
            if (background != null)
                background.Draw(DrawingArea);

            base.DrawControl();
        }

        protected override void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            // The ratio is new size over old size. For example, a width going from 0.234375 to
            // 0.46875 gives 2, doubling the horizontal paddings. An old size of zero gives
            // infinite or NaN ratios.
            Size relativeSize = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);

            this.progressLabel.Size = this.progressLabel.Size * relativeSize;
            this.negativeProgressLabel.Size = this.negativeProgressLabel.Size * relativeSize;

            // Update the text label position and size
            this.textLabel.Size = newSize;
            // The text label is stretched over the whole widget, unlike the progress labels, which
            // are scaled by the ratio.
            this.textLabel.Position = Point.Zero;

            this.paddingLeft *= relativeSize.Width;
            this.paddingRight *= relativeSize.Width;

            this.paddingTop *= relativeSize.Height;
            this.paddingBottom *= relativeSize.Height;
        }

        #endregion
    }
}
