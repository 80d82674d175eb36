/*
 * Defines the social main page, built from the "SubMenuSocial" content, which registers itself
 * with the hook manager when constructed. During setup it takes the tiles panel and the sub-tab
 * control from its content. It then adds five social sub-pages to the panel in a fixed order:
 * league, defense, daily challenge, clan and friends. Sub-tabs 3 to 5 get an icon material and are
 * made visible, each right after the sub-page added in that position. No next main page is set
 * here.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Pages.SubPages;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    [UICache]
    [HideFromEditor]
    public class SocialPage : BaseMainPage
    {
        public SocialPage()
            : this(false)
        {
        }

        public SocialPage(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "SubMenuSocial";

            TitleIdentifier = "head_social";
            HookManager.RegisterElement(UIElementIdentifier.SocialPage, this);
        }

        public override void InitializeCustomElements()
        {
            Panel tilesPanel = GetChild<Panel>("TilesPanel");
            // The result is stored in the tabControl field rather than in a local variable, so the
            // field holds the control after setup runs.
            tabControl = GetChild<SubTabControl>("SubTabControl", true);

            BasePage socialLeaguePage = Program.RootScene.GetUIInstance<SocialLeaguePage>();
            tilesPanel.Add(socialLeaguePage);
            socialLeaguePage.InitializeCustomElements();

            BasePage socialDefensePage = Program.RootScene.GetUIInstance<SocialDefensePage>();
            tilesPanel.Add(socialDefensePage);
            socialDefensePage.InitializeCustomElements();

            BasePage socialDailyChallengePage = Program.RootScene.GetUIInstance<SocialDailyChallengePage>();
            tilesPanel.Add(socialDailyChallengePage);
            socialDailyChallengePage.InitializeCustomElements();

            // Because of the as cast, tab3 is null if "Subtab3" is not an AnchorButton, and the
            // following line would then throw. The same holds for tabs 4 and 5.
            var tab3 = tabControl.GetChild("Subtab3") as AnchorButton;
            tab3.IconMaterial.Name = "SubSurvival";
            tab3.Visible = true;

            BasePage socialClanPage = Program.RootScene.GetUIInstance<SocialClanPage>();
            tilesPanel.Add(socialClanPage);
            socialClanPage.InitializeCustomElements();

            var tab4 = tabControl.GetChild("Subtab4") as AnchorButton;
            tab4.IconMaterial.Name = "SubChief";
            tab4.Visible = true;

            BasePage socialFriendsPage = Program.RootScene.GetUIInstance<SocialFriendsPage>();
            tilesPanel.Add(socialFriendsPage);
            socialFriendsPage.InitializeCustomElements();

            var tab5 = tabControl.GetChild("Subtab5") as AnchorButton;
            tab5.IconMaterial.Name = "SubGameCoop";
            tab5.Visible = true;
        }
    }
}
