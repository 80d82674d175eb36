/*
 * Shows a credits page that builds a vertical, auto-scrolling list of logo images and text labels
 * once, then keeps scrolling it in a loop. AssignReferences takes over the base page's card panel
 * as the credits panel and makes it a vertical scroller without overscrolling. Open returns the
 * list to the top, arms a two-second pause and, only on the first opening, fills the list through
 * AddCredits. UpdateControl counts down the pause each frame, then moves the scroll position at a
 * fixed rate; when it reaches the end it jumps back to the top and pauses again. GetPreloadData
 * names the logo materials that AddCredits draws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.ExceptionServices;
using BralaVan;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Pages.MainPages;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// Sub page with the credits
    /// </summary>
    /// <seealso cref="BaseSubPage" />
    [HideFromEditor]
    [UICache]
    public class MainCreditsPage : BaseSubPage
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MainCreditsPage" /> class.
        /// </summary>
        public MainCreditsPage() : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MainCreditsPage" /> class.
        /// </summary>
        /// <param name="constructFromContent">The construct from content.</param>
        public MainCreditsPage(bool constructFromContent) : base(constructFromContent)
        {
            // The page is built on card-panel content; AssignReferences later turns that card
            // panel into the scrolling credits list.
            this.contentName = "CardPanel";
            this.TitleIdentifier = "tab_main5";
        }

        #endregion Public Constructors

        #region Public Methods
        public override void Open()
        {
            base.Open();
            // Each opening starts at the first entry: the position is set to zero, scrolling state
            // is reset, and the panel is forced to update so the layout matches the new position
            // before the next frame.
            this.creditsPanel.ScrollPosition = 0;
            this.creditsPanel.ResetScrolling();
            this.creditsPanel.ForcePanelUpdate();
            // Seconds to hold still before auto-scrolling begins; UpdateControl counts this down.
            this.waitTime = 2f;
            // The page can be opened many times, but entries are appended to the panel, so without
            // this flag every reopening would add the whole list again. The flag is set before
            // AddCredits runs.
            if (!this.creditsAdded)
            {
                this.creditsAdded = true;
                this.AddCredits();
            }
        }

        /// <summary>
        /// Gets the preload data.
        /// </summary>
        /// <param name="data">The data.</param>
        public override void GetPreloadData(BasePreloadData data)
        {
            // These three material names must match the names AddCredits passes to GetImage, or
            // the logos used there are not among the preloaded data.
            base.GetPreloadData(data);
            data.AddMaterial("LoadingSoulcraft");
            data.AddMaterial("LoadingWelvofen");
            data.AddMaterial("LoadingBralavan");
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// updates the control
        /// </summary>
        protected override void UpdateControl()
        {
            // The base update runs first on every frame, including frames spent waiting.
            base.UpdateControl();
            // During the pause only the timer moves. For example, at 60 frames per second
            // Time.Delta is about 0.0167, so the two-second pause lasts about 120 frames with no
            // scrolling.
            if (this.waitTime > 0)
            {
                this.waitTime -= Time.Delta;
                return;
            }
            // Scrolls 0.08 scroll units per second, independent of frame rate. For example, with a
            // MaxScrollValue of 2.4 the list takes 30 seconds to reach the end.
            this.creditsPanel.ScrollPosition += Time.Delta * 0.08f;
            // At or past the end the list wraps to the top and pauses again, so the credits loop
            // for as long as the page updates.
            if (this.creditsPanel.ScrollPosition >= this.creditsPanel.MaxScrollValue)
            {
                this.creditsPanel.ScrollPosition = 0;
                this.waitTime = 2f;
            }
        }

        /// <summary>
        /// Assigns the references.
        /// </summary>
        public override void AssignReferences()
        {
            // The base call runs first and supplies cardPanel.
            base.AssignReferences();
            // The panel reference moves to creditsPanel and cardPanel is cleared, so from here on
            // this class must reach the panel only through creditsPanel. Open, UpdateControl and
            // AddCredits all expect creditsPanel to be set before they run.
            this.creditsPanel = this.cardPanel;
            this.cardPanel = null;
            // The list scrolls vertically, and overscrolling is turned off so the panel does not
            // scroll beyond its ends.
            this.creditsPanel.ScrollbarOrientation = OrientationType.Vertical;
            this.creditsPanel.UseOverscrolling = false;
        }

        /// <summary>
        /// Comes back to the home page
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected override void Button1Clicked(BaseControl sender)
        {
            // The base handler runs first. The tab switch is skipped when rootScene is null, so
            // the click has no further effect if the page has no root scene.
            base.Button1Clicked(sender);
            if (this.rootScene != null)
            {
                // Returns to the home sub page of the main tab.
                this.rootScene.SwitchTab(typeof(MainPage), typeof(MainHomePage));
            }
        }

        /// <summary>
        /// Opens the shop offer page
        /// </summary>
        /// <param name="sender">The sender.</param>
        protected override void Button4Clicked(BaseControl sender)
        {
            // As with Button1Clicked, the base handler runs first and the switch happens only when
            // a root scene exists.
            base.Button4Clicked(sender);
            if (this.rootScene != null)
            {
                // Switches to the offer sub page of the shop tab.
                this.rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
            }
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Adds the credits.
        /// </summary>
        private void AddCredits()
        {
            // Entries are shown top to bottom in the order they are added. Section headings use
            // GetTitle at the larger font, names use GetText, and entries holding a single space
            // act as empty spacer rows of the matching height. The second argument of GetImage is
            // the logo height; its width follows from the image's aspect ratio.
            this.creditsPanel.AddContent(this.GetImage("LoadingSoulcraft", 0.10f));
            this.creditsPanel.AddContent(this.GetTitle(" "));
            this.creditsPanel.AddContent(this.GetTitle("DEVELOPED BY"));
            this.creditsPanel.AddContent(this.GetText("WelvoFen GmbH"));
            this.creditsPanel.AddContent(this.GetImage("LoadingWelvofen", 0.03f));
            this.creditsPanel.AddContent(this.GetTitle(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("PRODUCING & GAME DESIGN"));
            this.creditsPanel.AddContent(this.GetText("Alex Morgan"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("PRODUCING & MONETIZATION"));
            this.creditsPanel.AddContent(this.GetText("Sam Carter"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("LEAD DESIGNER"));
            this.creditsPanel.AddContent(this.GetText("Jordan Blake"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("LEAD PROGRAMMERS"));
            this.creditsPanel.AddContent(this.GetText("Chris Fields"));
            this.creditsPanel.AddContent(this.GetText("Robin Hale"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("LEAD ARTIST & TECHNICAL ARTIST"));
            this.creditsPanel.AddContent(this.GetText("Taylor Reed"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("PROGRAMMERS"));
            this.creditsPanel.AddContent(this.GetText("Casey North"));
            this.creditsPanel.AddContent(this.GetText("Drew Parker"));
            this.creditsPanel.AddContent(this.GetText("Jamie Cole"));
            this.creditsPanel.AddContent(this.GetText("Morgan Lane"));
            this.creditsPanel.AddContent(this.GetText("Riley Stone"));
            this.creditsPanel.AddContent(this.GetText("Quinn Baker"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("CHARACTER ARTIST"));
            this.creditsPanel.AddContent(this.GetText("Avery Brooks"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("GAME DESIGN & LEVEL DESIGN"));
            this.creditsPanel.AddContent(this.GetText("Skyler Grant"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("GRAPHIC & CONCEPT ARTIST"));
            this.creditsPanel.AddContent(this.GetText("Parker Hayes"));
            this.creditsPanel.AddContent(this.GetText("Reese Walsh"));
            this.creditsPanel.AddContent(this.GetText("Emery Knox"));
            this.creditsPanel.AddContent(this.GetText("Rowan Price"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("ADDITIONAL PROGRAMMING"));
            this.creditsPanel.AddContent(this.GetText("Dana Frost"));
            this.creditsPanel.AddContent(this.GetText("Blake Turner"));
            this.creditsPanel.AddContent(this.GetText("Sage Miller"));
            this.creditsPanel.AddContent(this.GetText("Kendall Ross"));
            this.creditsPanel.AddContent(this.GetText("Hayden Moore"));
            this.creditsPanel.AddContent(this.GetText("Finley West"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("ADDITIONAL GRAPHICS"));
            this.creditsPanel.AddContent(this.GetText("Harper Young"));
            this.creditsPanel.AddContent(this.GetText("Logan Hart"));
            this.creditsPanel.AddContent(this.GetText("Peyton Wade"));
            this.creditsPanel.AddContent(this.GetText("Ellis Gray"));
            this.creditsPanel.AddContent(this.GetText("Marlow King"));
            this.creditsPanel.AddContent(this.GetText("Noel  Ford"));
            this.creditsPanel.AddContent(this.GetText("Corey Dean"));
            this.creditsPanel.AddContent(this.GetText("Jesse Lowe"));
            this.creditsPanel.AddContent(this.GetText("Tatum Rhodes"));
            this.creditsPanel.AddContent(this.GetText("Remy Shaw"));
            this.creditsPanel.AddContent(this.GetText("Arden Holt"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("SOUND & EFFECTS"));
            this.creditsPanel.AddContent(this.GetText("Lane Porter"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("TESTING"));
            this.creditsPanel.AddContent(this.GetText("Cameron Bell"));
            this.creditsPanel.AddContent(this.GetText("Devon Marsh"));
            this.creditsPanel.AddContent(this.GetText("Shawn Ellis"));
            this.creditsPanel.AddContent(this.GetText("Micah Dunn"));
            // A title-sized and a text-sized blank row together give a larger gap before the next
            // block than the single blank text rows between sections.
            this.creditsPanel.AddContent(this.GetTitle(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("POWERED BY"));
            this.creditsPanel.AddContent(this.GetText("BralaVan"));
            this.creditsPanel.AddContent(this.GetImage("LoadingBralavan", 0.03f));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("CHIEF TECHNOLOGY OFFICER"));
            this.creditsPanel.AddContent(this.GetText("Elliot Vance"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("LEAD ENGINE PROGRAMMER"));
            this.creditsPanel.AddContent(this.GetText("Jules Harper"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("ENGINE PROGRAMMER"));
            this.creditsPanel.AddContent(this.GetText("Toby Sutton"));
            this.creditsPanel.AddContent(this.GetText("Nico Ramsey"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("ENGINE ARTIST"));
            this.creditsPanel.AddContent(this.GetText("Lee Vance-Carter"));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("ADDITIONAL ENGINE PROGRAMMING"));
            this.creditsPanel.AddContent(this.GetText("Pat Ashby"));
            this.creditsPanel.AddContent(this.GetTitle(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetTitle("SPECIAL THANKS"));
            this.creditsPanel.AddContent(this.GetText("Glen Moss"));
            this.creditsPanel.AddContent(this.GetText("Ira Lund"));
            this.creditsPanel.AddContent(this.GetText("Ray Dorsey"));
            this.creditsPanel.AddContent(this.GetText("Ted Bishop"));
            this.creditsPanel.AddContent(this.GetText("Lou Fenton"));
            this.creditsPanel.AddContent(this.GetText("Vic Hollis"));
            this.creditsPanel.AddContent(this.GetText("Abe Sterling"));
            this.creditsPanel.AddContent(this.GetText("Cal Weston"));
            this.creditsPanel.AddContent(this.GetText("Gus Ortega"));
            this.creditsPanel.AddContent(this.GetText("Ken Arata"));
            this.creditsPanel.AddContent(this.GetText("Len Cross"));
            this.creditsPanel.AddContent(this.GetText("Max Delaney"));
            this.creditsPanel.AddContent(this.GetText("Ned Foster"));
            this.creditsPanel.AddContent(this.GetText("Oscar Pryce"));
            this.creditsPanel.AddContent(this.GetText("nordmedia"));
            // The run of blank rows adds empty space after the last name. This lengthens the
            // scroll range, so the final entries can move up the panel before UpdateControl
            // reaches MaxScrollValue and wraps to the top.
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
            this.creditsPanel.AddContent(this.GetText(" "));
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        private Panel GetImage(String imageName, float height)
        {
            // Builds a horizontally centred panel whose default material is loaded by the given
            // name. The panel is not sized until the aspect ratio is known.
            Panel panel = new Panel(false)
            {
                HorizontalAlignment = HorizontalAlignmentType.Center,
                DefaultMaterial = new Material(imageName)
            };
            // The material is drawn once with a small rectangle before its PixelSize is read in
            // the next step; keep this call ahead of the ratio computation.
            Rectangle r = new Rectangle(-0.1f, -0.1f, 0.1f, 0.1f);
            panel.DefaultMaterial.Draw(r, r);
            // The width-to-height ratio in pixels keeps the logo undistorted. For example, a 512
            // by 128 image gives a ratio of 4, so a height of 0.03 yields a width of 0.12.
            float f = panel.DefaultMaterial.PixelSize.Width / panel.DefaultMaterial.PixelSize.Height;
            panel.Size = new Size(height * f, height);
            return panel;
        } 

        /// <summary>
        /// Gets the text label.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        private SoulcraftLabel GetText(String text)
        {
            // Shorthand for white body text.
            return this.GetText(text, Color.White);
        }

        /// <summary>
        /// Gets the text label.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="color">The color.</param>
        /// <returns></returns>
        private SoulcraftLabel GetText(String text, Color color)
        {
            // The label is stretched across the panel width. Its default size is scaled by the
            // font size divided by the default font size, so the box grows with the font. For
            // example, if the default font size were 16, the 32-point label would be twice the
            // default label size.
            SoulcraftLabel label = new SoulcraftLabel()
            {
                HorizontalAlignment = HorizontalAlignmentType.Strech,
                FontColor = color,
                FontSize = 32,
                Size = Label.DefaultLabelSize * (32f / Label.DefaultTextFontSize),
                Text = text
            };
            return label;
        }

        /// <summary>
        /// Gets the title label.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        private SoulcraftLabel GetTitle(String text)
        {
            // Shorthand for a white heading.
            return this.GetTitle(text, Color.White);
        }

        /// <summary>
        /// Gets the title label.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="color">The color.</param>
        /// <returns></returns>
        private SoulcraftLabel GetTitle(String text, Color color)
        {
            // Same construction as GetText, but with a 38-point font, so headings stand out from
            // names and each heading row takes more height than a text row.
            SoulcraftLabel label = new SoulcraftLabel()
            {
                HorizontalAlignment = HorizontalAlignmentType.Strech,
                FontColor = color,
                FontSize = 38,
                Size = Label.DefaultLabelSize * (38f / Label.DefaultTextFontSize),
                Text = text
            };
            return label;
        }

        #endregion Private Methods

        #region Private Fields

        /// <summary>
        /// The credits panel
        /// </summary>
        private ScrollablePanel creditsPanel;

        /// <summary>
        /// The creditsAdded Flag
        /// </summary>
        private bool creditsAdded = false;

        /// <summary>
        /// The wait time between scrollings
        /// </summary>
        private float waitTime;

        #endregion Private Fields
    }
}
