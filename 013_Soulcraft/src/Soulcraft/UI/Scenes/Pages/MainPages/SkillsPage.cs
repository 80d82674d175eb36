/*
 * Builds the skills main page from four tabbed sub pages and a guardian sub page. The guardian
 * page's Subtab5 button is hidden and disabled, so it opens only through SwitchTab. Both the
 * fourth button and stepping past the last tab lead to PlayPage.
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
    //  Page: "Skills"
    [HideFromEditor]
    [UICache]
    public class SkillsPage : BaseMainPage
    {
        public SkillsPage() : this(false)
        { }

        public SkillsPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SubMenuSkills";

            TitleIdentifier = "head_skills";

            // The fourth button ignores this value and opens PlayPage anyway.
            nextMainPage = typeof(PlayPage);
        }

        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);
            SwitchToNextPage(true);  //  go to play page
        }

        public override void InitializeCustomElements()
        {
            Panel panel = this.GetChild<Panel>("TilesPanel");

            BasePage subPage;

            //  setup sub pages
            subPage = Program.RootScene.GetUIInstance<SkillsWeaponsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<SkillsAmuletsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<SkillsBootsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<SkillsArmorPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            // Added fifth in the panel; tab stepping skips it because its button is disabled.
            AddHiddenSubPage(panel, Program.RootScene.GetUIInstance<SkillsGuardianPage>(), "Subtab5");
        }
    }
}
