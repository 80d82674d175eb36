/*
 * Shows one news entry at a time from a NewsData collection in a HUD box. Up and down buttons step
 * through the entries, a close button hides the box, and an invisible button over the news text
 * opens the current entry's URL. SetNewsData selects the last entry, fills the date and text
 * labels, and enables or disables the navigation buttons. Each click handler updates currentNewsId
 * and the labels, then raises its matching event, or marks the command handled if no one has
 * subscribed. currentNewsId stays -1 until non-empty data arrives, and that value is what keeps
 * UpdateNews and the more-news click from reading an entry.
 */
using System;
using Delta.InputSystem;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Soulcraft.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Application = BralaVan.Application;
using Rectangle = Delta.Utilities.Datatypes.Rectangle;

namespace Soulcraft.UI.Widgets
{
    /// <summary>
    /// Widget to display news
    /// </summary>
    public class NewsWidget : BaseWidget
    {
        #region EventHandling

        /// <summary>
        /// Event fired, when the button of this widget was clicked
        /// </summary>
        public event ControlInputEvent CloseClicked;

        /// <summary>
        /// Event fired, when the up button of this widget was clicked
        /// </summary>
        public event ControlInputEvent UpClicked;

        /// <summary>
        /// Event fired, when the down button of this widget was clicked
        /// </summary>
        public event ControlInputEvent DownClicked;

        /// <summary>
        /// Event fired, when the more news button of this widget was clicked
        /// </summary>
        public event ControlInputEvent MoreNewsClicked;

        #endregion

        #region Members

        private CloseButton closeButton;
        private UpButton upButton;
        private DownButton downButton;

        private Label newsLabel;
        private Label dateLabel;
        private Button moreNewsButton;

        private NewsData newsData;
        /// <summary>
        /// Index into newsData of the entry on screen, or -1 while no entry has been selected.
        /// </summary>
        private int currentNewsId;

        #endregion

        #region Properties

        /// <summary>
        /// Property for setting/getting the layer this widget should be drawn on
        /// </summary>
        public override RenderLayer Layer
        {
            get { return base.Layer; }

            set
            {
                if (base.Layer != value)
                {
                    // Child controls are placed one layer above the widget, so the widget's layer
                    // must leave room for that. For example, passing RenderLayer.Overlay itself
                    // makes value + 1 exceed Overlay and throws.
                    if ((int)value + 1 > (int)RenderLayer.Overlay)
                    {
                        throw new Exception("Highest allowed widget drawlayer is Layer.Overlay");
                    }

                    base.Layer = value;

                    // Buttons and labels sit one layer above the widget so they are drawn over its
                    // background.
                    closeButton.Layer = (RenderLayer)((int)value + 1);
                    upButton.Layer = (RenderLayer)((int)value + 1);
                    downButton.Layer = (RenderLayer)((int)value + 1);
                    dateLabel.Layer = (RenderLayer)((int)value + 1);
                    newsLabel.Layer = (RenderLayer)((int)value + 1);
                    // Two layers up puts this button above the news label, whose area it shares.
                    moreNewsButton.Layer = (RenderLayer)((int)value + 2);
                }
            }
        }

        /// <summary>
        /// Property for getting the NewsData of this widget
        /// </summary>
        public NewsData NewsData
        {
            get { return newsData; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public NewsWidget()
            : base()
        {
            Identifier = "NewsWidget";

            LocalArea = new Rectangle(0, 0, 0.56152344f, 0.07714844f);
            // The NewsBox background is only attached when the base class supplied a Design.
            if (Design != null)
                Design.Background = new Material2DColored("NewsBox") { DrawLayer = Layer };

            // Positions and sizes here are fractions of the screen, like the widget's own
            // LocalArea.
            closeButton = new CloseButton
            {
                Position = new Point(0.5185547f, 0.00390625f),
                Layer = (RenderLayer)((int)Layer + 1)
            };
            closeButton.Clicked += OnCloseButtonClicked;

            Add(closeButton);

            upButton = new UpButton
            {
                Position = new Point(0.030273438f, 0.00390625f),
                Size = new Size(0.041992188f, 0.028320312f),
                Layer = (RenderLayer)((int)Layer + 1)
            };
            upButton.Clicked += OnUpButtonClicked;

            Add(upButton);

            downButton = new DownButton
            {
                Position = new Point(0.030273438f, 0.046875f),
                Size = new Size(0.041992188f, 0.028320312f),
                Layer = (RenderLayer)((int)Layer + 1)
            };
            downButton.Clicked += OnDownButtonClicked;

            Add(downButton);

            dateLabel = new Label
            {
                Position = new Point(0.0068359375f, 0.030273438f),
                Size = new Size(0.09082031f, 0.01953125f),
                FontSize = 18,
                Layer = (RenderLayer)((int)Layer + 1),
                TextAlignment = TextAlignmentType.Left
            };

            Add(dateLabel);

            newsLabel = new Label
            {
                Position = new Point(0.10058594f, 0.0078125f),
                Size = new Size(0.41308594f, 0.061523438f),
                FontSize = 20,
                Layer = (RenderLayer)((int)Layer + 1),
                TextAlignment = TextAlignmentType.Top
            };

            Add(newsLabel);

            // With every design image null, this button is invisible. It covers the news label's
            // area, so a click on the news text opens the entry's link.
            moreNewsButton = new Button
            {
                Design = new UIElementDesign { Background = null, DisabledBackground = null, Hover = null },
                LocalArea = newsLabel.LocalArea
            };
            moreNewsButton.Clicked += OnMoreNewsButtonClicked;

            Add(moreNewsButton);

            // Starting with no data and an index of -1 makes UpdateNews and the more-news click do
            // nothing until SetNewsData supplies entries.
            newsData = null;
            currentNewsId = -1;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Preloads the necessary assets for this widget
        /// </summary>
        public override void Preload()
        {
            // Each child control is preloaded explicitly, alongside the widget's own assets.
            base.Preload();

            closeButton.Preload();
            upButton.Preload();
            downButton.Preload();
            newsLabel.Preload();
            dateLabel.Preload();
            moreNewsButton.Preload();
        }

        /// <summary>
        /// Method for setting the news data which should shown on this widget
        /// </summary>
        /// <param name="newsData">The news data object</param>
        public void SetNewsData(NewsData newsData)
        {
            // The reference is stored even when it is null or empty. In that case the index, the
            // labels and the button states are left as they were.
            this.newsData = newsData;

            if (newsData != null && newsData.Count > 0)
            {
                // Starts on the last entry. With Count 5 the index becomes 4, so Up is disabled
                // and Down is enabled.
                this.currentNewsId = newsData.Count - 1;

                UpdateNews();
                UpdateButtonNavigationsStates();
            }
        }

        private void UpdateNews()
        {
            if (currentNewsId > -1)
            {
                News news = newsData[currentNewsId];

                if (news != null)
                {
                    DateTime date = news.Date;
                    string info = news.Info;
                    string url = news.URL;

                    // Only the date part is shown, formatted with the current culture's short date
                    // pattern. The URL is read here but only used by the more-news click.
                    dateLabel.Text = date.Date.ToShortDateString();
                    newsLabel.Text = info;
                }
            }
        }

        private void UpdateButtonNavigationsStates()
        {
            if (newsData != null)
            {
                // Up moves toward higher indices, so it is disabled at the last index. Down is
                // disabled at index 0. With a single entry at index 0, both buttons are disabled.
                if (currentNewsId + 1 == newsData.Count)
                {
                    upButton.State = ControlState.Disabled;
                }
                else
                {
                    upButton.State = ControlState.Enabled;
                }

                if (currentNewsId - 1 == -1)
                {
                    downButton.State = ControlState.Disabled;
                }
                else
                {
                    downButton.State = ControlState.Enabled;
                }
            }
        }

        private void OnCloseButtonClicked(BaseUIElement sender, Command e)
        {
            // The widget hides itself before any subscriber is notified.
            Visible = false;

            // Without a subscriber, the widget marks the command handled itself. The same pattern
            // is used by the other three click handlers.
            if (CloseClicked != null)
                CloseClicked(sender, e);
            else
                e.IsHandled = true;
        }

        private void OnUpButtonClicked(BaseUIElement sender, Command inputData)
        {
            if (newsData != null)
            {
                // The index is incremented first and then clamped. With Count 3 at index 2, it
                // goes to 3 and is reset to 2, and the labels are not redrawn.
                currentNewsId++;

                if (currentNewsId > newsData.Count - 1)
                {
                    currentNewsId = newsData.Count - 1;
                }
                else
                {
                    UpdateNews();
                }

                // Button states are refreshed after every move, including a clamped one, so they
                // always match the final index.
                UpdateButtonNavigationsStates();
            }

            if (UpClicked != null)
                UpClicked(sender, inputData);
            else
                inputData.IsHandled = true;
        }

        private void OnDownButtonClicked(BaseUIElement sender, Command inputData)
        {
            if (newsData != null)
            {
                // This mirrors the up handler. From index 0 the value drops to -1 and is reset to
                // 0 without redrawing.
                currentNewsId--;

                if (currentNewsId < 0)
                {
                    currentNewsId = 0;
                }
                else
                {
                    UpdateNews();
                }

                UpdateButtonNavigationsStates();
            }

            if (DownClicked != null)
                DownClicked(sender, inputData);
            else
                inputData.IsHandled = true;
        }

        private void OnMoreNewsButtonClicked(BaseUIElement sender, Command inputData)
        {
            if (currentNewsId > -1)
            {
                // This reads through the NewsData property, which returns the same object as the
                // newsData field.
                News news = NewsData[currentNewsId];

                if (news != null)
                {
                    string url = news.URL;
                    // Opens the entry's stored URL through the application window.
                    Application.Window.OpenWebsite(url);
                }
            }

            if (MoreNewsClicked != null)
                MoreNewsClicked(sender, inputData);
            else
                inputData.IsHandled = true;
        }

        #endregion
    }
}
