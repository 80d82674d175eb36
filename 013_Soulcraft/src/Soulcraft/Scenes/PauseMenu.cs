using System;
using Delta.InputSystem;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Scenes.Enums;
using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Soulcraft.I18n;
using Soulcraft.Engine;
using Soulcraft.UI;

namespace Soulcraft.Scenes
{
    /// <summary>
    /// Represents the PauseMenu which is displayed when the game is paused.
    /// </summary>
    public class PauseMenu : UIScene
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PauseMenu"/> class.
        /// </summary>
        public PauseMenu()
            : base("<PauseMenu>", true)
        {
            // The scene draws no background of its own, so the paused game stays visible behind
            // the popup overlay.
            base.Background = null;

            overlayMaterial = new Material2DColored("PopupSmall");
            overlayMaterial.DrawLayer = RenderLayer.Overlay;
            // The overlay size is in screen-relative units and is centered on Point.Half, so it
            // stays centered whatever its size.
            overlayDrawArea = new Rectangle(Point.Zero, new Size(0.555468748f, 0.3648437f));
            overlayDrawArea.Center = Point.Half;

            continueButton = new UIButton();
            continueButton.Text = Language.Get("menu_resume");
            // The two buttons share one X value and are stacked vertically inside the overlay's
            // area.
            continueButton.LocalPosition = new Point(0.342187494f, 0.439062506f);
            // UserInterface5 sits one layer above the overlay's UserInterface4, so the buttons
            // draw on top of the popup.
            continueButton.DrawLayer = RenderLayer.OverlayText;
            continueButton.Clicked += new ControlInputEvent(OnContinue);
            this.Add(continueButton);

            quitButton = new UIButton();
            quitButton.Text = Language.Get("menu_exit");
            quitButton.LocalPosition = new Point(0.342187494f, 0.5171875f);
            quitButton.DrawLayer = RenderLayer.OverlayText;
            quitButton.Clicked += new ControlInputEvent(OnExit);
            this.Add(quitButton);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the delegate which is called when the "Continue" button is clicked.
        /// </summary>
        /// <value>The On continue clicked.</value>
        internal event ClickDelegate OnContinueClicked;

        /// <summary>
        /// Gets or sets the delegate which is called when the "Exit" button is clicked.
        /// </summary>
        /// <value>The On exit clicked.</value>
        internal event ClickDelegate OnExitClicked;

        /// <summary>
        /// Gets or sets the layer on which the pause menu is drawn.
        /// </summary>
        /// <value>The layer on which the pause menu is drawn.</value>
        public RenderLayer DrawLayer
        {
            get
            {
                return drawLayer;
            }
            set
            {
                if (drawLayer != value)
                {
                    drawLayer = value;

                    // Set the drawing layer for all lower ui elements
                    overlayMaterial.DrawLayer = value + 1;
                    continueButton.DrawLayer = value + 2;
                    quitButton.DrawLayer = value + 2;
                }
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Handles the OnClick event of the continueButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="inputData">The input data.</param>
        private void OnContinue(BaseUIElement sender, Command inputData)
        {
            // inputData is null when this runs from TutorialClose_Clicked, which calls it directly
            // instead of through an input event.
            if (inputData != null)
            {
                inputData.IsHandled = true;
            }

            if (OnContinueClicked != null)
            {
                // Subscribers receive null here when the sender is not a Button.
                OnContinueClicked(sender as Button);
            }
        }

        /// <summary>
        /// Handles the OnClick event of the quitButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="inputData">The input data.</param>
        private void OnExit(BaseUIElement sender, Command inputData)
        {
            // This handler is only reached through the Clicked event, so inputData is taken to be
            // non-null.
            inputData.IsHandled = true;

            if (OnExitClicked != null)
            {
                OnExitClicked(sender as Button);
            }
        }

        /// <summary>
        /// Handles the Clicked event of the tutorialButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="inputData">The input arguments.</param>
        private void OnTutorialClicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;

            // Both buttons are disabled while a tutorial choice is open, so they cannot be clicked
            // underneath it. The tutorial close and video handlers enable them again.
            continueButton.State = ControlState.Disabled;
            quitButton.State = ControlState.Disabled;
        }

        /// <summary>
        /// Handles the Clicked event of the textTutorialButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="inputData">The input arguments.</param>
        private void TextTutorial_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;
        }

        /// <summary>
        /// Handles the Clicked event of the videoTutorialButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="inputData">The input arguments.</param>
        private void VideoTutorial_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;

            continueButton.State = ControlState.Enabled;
            quitButton.State = ControlState.Enabled;

            string website = "http://www.youtube.com/watch?v=nPQf9eWLVwo";

            Application.Window.OpenWebsite(website);
        }

        /// <summary>
        /// Handles the Clicked event of the skipTutorialButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="inputData">The input arguments.</param>
        private void SkipTutorial_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;

            // Skipping goes down the same path as closing the tutorial, which also resumes the
            // game.
            TutorialClose_Clicked(null);
        }

        /// <summary>
        /// Handles the Clicked event of the tutorialCloseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        private void TutorialClose_Clicked(Button sender)
        {
            continueButton.State = ControlState.Enabled;
            quitButton.State = ControlState.Enabled;

            // A null inputData is passed, and OnContinue checks for it before marking the input
            // handled.
            OnContinue(continueButton, null);
        }

        #endregion

        #region Methods

        protected override void OnActivated()
        {
            base.OnActivated();

            // IsActive follows activation, so the menu takes input only while it is the active
            // scene.
            base.IsActive = true;
        }

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public void Open()
        {
            // Opening always enables both buttons, even if a tutorial step left them disabled.
            continueButton.State = ControlState.Enabled;
            quitButton.State = ControlState.Enabled;

            base.Open();
        }

        /// <summary>
        /// Draws the pause menu.
        /// </summary>
        protected override void Draw()
        {
            base.Draw();

            // The overlay is drawn with the same area on every frame; its layer is set through
            // DrawLayer.
            overlayMaterial.Draw(overlayDrawArea, 0);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            base.IsActive = false;
        }

        #endregion

        #region Fields

        private RenderLayer drawLayer;
        private Material2DColored overlayMaterial;
        private Rectangle overlayDrawArea;

        private UIButton continueButton;
        private UIButton quitButton;

        #endregion

        internal delegate void ClickDelegate(Button sender);
    }
}
