/*
 * Shows the game's credits as a list of entries in one widget. The constructor loads the scene by
 * name and creates the widget, which is kept in a field and reused for the life of the scene.
 * Preload passes preloading on to the widget. Each Open clears the widget and adds every entry
 * again in a fixed order, so the constructor must have run first. Back navigation goes to the
 * settings scene.
 */
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Soulcraft.UI.Widgets;
using Soulcraft.UI.Widgets.CreditsElements;

namespace Soulcraft.Scenes
{
    /// <summary>
    /// Implements a credits scene.
    /// </summary>
    public class CreditsScene : SoulcraftScene
    {
        /// <summary>
        /// Creates the scene.
        /// </summary>
        public CreditsScene()
            : base(Enums.Scenes.CreditsScene)
        {
            // The scene content named by this string is loaded before the credits widget is
            // created and added to the scene.
            Load("CreditsScene");

            // The widget is built once per scene instance, not once per opening, so it still holds
            // entries from the previous opening. That is why Open clears it before refilling it.
            credits = new CreditsWidget { LocalPosition = new Point(0.0263671875f, 0.33789063f), State = ControlState.Enabled };
            Add(credits);
        }

        public override void Preload()
        {
            base.Preload();
            // The base scene preloads first, then the widget, so the credits widget gets its own
            // preload step alongside the rest of the scene.
            credits.Preload();
        }

        public override void Open()
        {
            base.Open();
            // Clearing before AddCredits stops each reopening from stacking a new copy of the
            // entries on top of those left from earlier openings.
            credits.Clear();
            AddCredits();
        }

        /// <summary>
        /// Only the base behaviour runs. The credit strings are fixed literals and are not
        /// re-translated here when the language changes.
        /// </summary>
        protected override void UpdateLanguage()
        {
            base.UpdateLanguage();
        }

        protected override void BackExecute()
        {
            // Going back always leads to the settings scene, whichever scene opened the credits.
            MasterScene.Next(Enums.Scenes.SettingsScene);
        }


        /// <summary>
        /// The order of the Add calls is the display order. Title elements head a group, text
        /// elements list its entries, and logo elements refer to an image by name. Entries holding
        /// a single space are blank spacer rows. A blank title followed by a blank text separates
        /// the major blocks. A single blank text separates roles inside a block.
        /// </summary>
        private void AddCredits()
        {
            credits.Add(new CreditsLogoElement("LogoSoulcraft"));
            // A blank title row separates the opening logo from the first heading.
            credits.Add(new CreditsTitleElement(" "));
            credits.Add(new CreditsTitleElement("DEVELOPED BY"));
            credits.Add(new CreditsTextElement("WelvoFen GmbH"));
            credits.Add(new CreditsLogoElement("LogoWelvoFenCredits"));
            credits.Add(new CreditsTitleElement(" "));
            credits.Add(new CreditsTextElement(" "));
            credits.Add(new CreditsTitleElement("PRODUCING & GAME DESIGN"));
            credits.Add(new CreditsTextElement("Tom Avery"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("PRODUCING & MONETIZATION"));
            credits.Add(new CreditsTextElement("Dana Miller"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("LEAD DESIGNER"));
            credits.Add(new CreditsTextElement("Sam Porter"));
            credits.Add(new CreditsTextElement(" "));

            // This group's title and both names are set to LightPurple. The spacer after them is
            // not, so it keeps the element's default colour, as every other entry does.
            credits.Add(new CreditsTitleElement("LEAD PROGRAMMERS") { Color = Color.LightPurple });
            credits.Add(new CreditsTextElement("Jordan Blake") { Color = Color.LightPurple });
            credits.Add(new CreditsTextElement("Casey Reed") { Color = Color.LightPurple });
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("LEAD ARTIST & TECHNICAL ARTIST"));
            credits.Add(new CreditsTextElement("Robin Hale"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("PROGRAMMERS"));
            credits.Add(new CreditsTextElement("Jamie Fox"));
            credits.Add(new CreditsTextElement("Taylor Grant"));
            credits.Add(new CreditsTextElement("Morgan Lee"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("CHARACTER ARTIST"));
            credits.Add(new CreditsTextElement("Riley Stone"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("GAME DESIGN & LEVEL DESIGN"));
            credits.Add(new CreditsTextElement("Quinn Harper"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("GRAPHIC & CONCEPT ARTIST"));
            credits.Add(new CreditsTextElement("Avery Cole"));
            credits.Add(new CreditsTextElement("Drew Palmer"));
            credits.Add(new CreditsTextElement("Jesse Moore"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("ADDITIONAL PROGRAMMING"));
            credits.Add(new CreditsTextElement("Parker Wells"));
            credits.Add(new CreditsTextElement("Reese Carter"));
            credits.Add(new CreditsTextElement("Skyler Hunt"));
            credits.Add(new CreditsTextElement("Rowan Price"));
            credits.Add(new CreditsTextElement("Emerson Shaw"));
            credits.Add(new CreditsTextElement("Finley Ward"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("ADDITIONAL GRAPHICS"));
            credits.Add(new CreditsTextElement("Hayden Brooks"));
            credits.Add(new CreditsTextElement("Kendall Ross"));
            credits.Add(new CreditsTextElement("Logan Pierce"));
            credits.Add(new CreditsTextElement("Peyton Lane"));
            credits.Add(new CreditsTextElement("Sage Turner"));
            credits.Add(new CreditsTextElement("Blair Hayes"));
            credits.Add(new CreditsTextElement("Cameron Fields"));
            credits.Add(new CreditsTextElement("Ellis  Gray"));
            credits.Add(new CreditsTextElement("Harley Dean"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("SOUND & EFFECTS"));
            credits.Add(new CreditsTextElement("Micah Rhodes"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("TESTING"));
            credits.Add(new CreditsTextElement("Ari Bennett"));
            credits.Add(new CreditsTextElement("Devon Marsh"));
            credits.Add(new CreditsTextElement("Jules Knight"));
            credits.Add(new CreditsTitleElement(" "));
            credits.Add(new CreditsTextElement(" "));

            // A second major block starts here and follows the same title, text and spacer
            // pattern. Its logo comes after the name rather than before it.
            credits.Add(new CreditsTitleElement("POWERED BY"));
            credits.Add(new CreditsTextElement("BralaVan"));
            credits.Add(new CreditsLogoElement("LogoBralaVanCredits"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("CHIEF TECHNOLOGY OFFICER"));
            credits.Add(new CreditsTextElement("Corey Walsh"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("LEAD ENGINE PROGRAMMER"));
            credits.Add(new CreditsTextElement("Frankie Dunn"));
            credits.Add(new CreditsTextElement(" "));
            credits.Add(new CreditsTitleElement("ENGINE PROGRAMMER"));
            credits.Add(new CreditsTextElement("Shawn Ellison"));
            credits.Add(new CreditsTextElement("Lane Mercer"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("ENGINE ARTIST"));
            credits.Add(new CreditsTextElement("Remy Fletcher"));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("ADDITIONAL ENGINE PROGRAMMING"));
            credits.Add(new CreditsTextElement("Toby Marlow"));
            // This doubled blank row closes the engine block before the final thanks section.
            credits.Add(new CreditsTitleElement(" "));
            credits.Add(new CreditsTextElement(" "));

            credits.Add(new CreditsTitleElement("SPECIAL THANKS"));
            credits.Add(new CreditsTextElement("Glen Harwood"));
            credits.Add(new CreditsTextElement("Nico Barrow"));
            credits.Add(new CreditsTextElement("Kit Landry"));
            credits.Add(new CreditsTextElement("Rory Ashby"));
            credits.Add(new CreditsTitleElement(" "));
            credits.Add(new CreditsTextElement(" "));
            // The list ends here. Any entry added after this call would appear below this closing
            // line.
            credits.Add(new CreditsTextElement("Chicken Five R.I.P."));
        }

        /// <summary>
        /// Assigned only in the constructor and never replaced, so Preload, Open and AddCredits
        /// always work on the same widget instance.
        /// </summary>
        private CreditsWidget credits;
    }
}
