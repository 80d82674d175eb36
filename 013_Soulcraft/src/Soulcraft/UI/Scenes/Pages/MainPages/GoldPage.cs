/*
 * Builds the gold main page from packs and free-gold sub pages on tabs, plus a rewards sub page.
 * The rewards page's Subtab3 button is hidden and disabled, so only SwitchTab opens it. The fourth
 * button opens PlayPage, while stepping past the last tab opens ShapesMainPage.
 */
using Delta.Platforms.MonoDroid;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Hooks;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Scenes.Pages.SubPages;

using System;
using Delta.UserInterface.Controls.Groups;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    //  Page: "Shop -> Gold"
    [HideFromEditor]
    [UICache]
    public class GoldPage : BaseMainPage
    {
        public GoldPage() : this(false)
        { }

        public GoldPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SubMenuGold";

            TitleIdentifier = "head_gold";

            //  skip silver page ;  prepare skins page, for needed  "daily cache" and "show ads" button !
            nextMainPage = typeof(ShapesMainPage);
        }

        public override void InitializeCustomElements()
        {
            Panel panel = this.GetChild<Panel>("TilesPanel");
            BasePage subPage;

            //  setup sub pages
            subPage = Program.RootScene.GetUIInstance<GoldPacksPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<GoldForFreePage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            // Added last, after the two tabbed sub pages.
            AddHiddenSubPage(panel, Program.RootScene.GetUIInstance<GoldRewardsPage>(), "Subtab3");
        }

        // click 4 button ... activate next category or page
        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);

            // Passing true skips nextMainPage, so this always lands on PlayPage.
            SwitchToNextPage(true);
        }
    }
}
