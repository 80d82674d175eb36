/*
 * Builds the main menu page from six sub pages, home through credits, added to the tiles panel in
 * order. Its nextMainPage is SarielsShopPage. Because the base SwitchToNextTab treats MainPage
 * specially, a default next-tab call leaves for that page at once instead of moving through these
 * tabs.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.Controls.Groups;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    //*******************************************************************************************
    //  Page: "Main" 
    [HideFromEditor]
    [UICache]
    public class MainPage : BaseMainPage
    {
        public MainPage() : this(false)
        { }

        public MainPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SubmenuMain";

            TitleIdentifier = "head_main";

            // Also the target when stepping past the last tab, since this page has no
            // fourth-button override.
            nextMainPage = typeof(SarielsShopPage);
        }

        public override void InitializeCustomElements()
        {
            // Each block creates the sub page through the root scene, adds it to the panel, then
            // initializes it.
            Panel panel = this.GetChild<Panel>("TilesPanel");

            BasePage subPage;

            //  setup sub pages
            subPage = Program.RootScene.GetUIInstance<MainHomePage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<MainCharacterPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<MainAccountPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<MainSettingsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<MainPreferencesPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<MainCreditsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
        }
    }
}
