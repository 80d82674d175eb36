/*
 * Builds the equipment main page from eight item sub pages added to the tiles panel in a fixed
 * order. The base class pairs these sub pages with the tab buttons by index. The fourth button
 * jumps to PlayPage, while stepping past the last tab goes to SkillsPage through nextMainPage.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Pages.SubPages;

using Delta.UserInterface.Controls.Groups;
using Delta.UserInterface.I18n;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    //  Page: "Equipment"
    [HideFromEditor]
    [UICache]
    public class ItemsPage : BaseMainPage
    {
        public ItemsPage() : this(false)
        { }

        public ItemsPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SubMenuItems";

            TitleIdentifier = "head_equipment";

            nextMainPage = typeof(SkillsPage);
        }

        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);
            // Passing true overrides nextMainPage, so the SkillsPage link is used only by tab
            // stepping.
            SwitchToNextPage(true);  //  go to play page
        }

        public override void InitializeCustomElements()
        {
            // Each sub page is added to the panel before its own InitializeCustomElements runs.
            // The blocks below set the panel order, weapons first and stats last.
            Panel panel = this.GetChild<Panel>("TilesPanel");

            BasePage subPage;

            //  setup sub pages
            subPage = Program.RootScene.GetUIInstance<ItemsWeaponsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<ItemsAmuletsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<ItemsBootsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<ItemsArmorPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<ItemsHelmetsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<ItemsGemsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<ItemsEtherealPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<ItemsStatsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();
        }
    }
}
