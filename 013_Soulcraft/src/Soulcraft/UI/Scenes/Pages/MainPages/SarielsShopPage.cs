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
using Soulcraft.UI.Tiles;

using System;
using Delta.UserInterface.Controls.Groups;
using Soulcraft.Engine.Achievements;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    //  Page: "Shop -> Sariels" 
    [HideFromEditor]
    [UICache]
    public class SarielsShopPage : BaseMainPage
    {
        /// <summary>
        /// While set, the fourth button keeps the player on this page instead of moving on.
        /// </summary>
        public bool SuppressSwitchPage { get; set; }

        /// <summary>
        /// Shop page for Sariel offers. The achievement tab appears only when the achievement
        /// manager requires it.
        /// </summary>
        public SarielsShopPage() : this(false)
        { }

        public SarielsShopPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SubMenuSariel";

            TitleIdentifier = "head_sariel";

            //  skip diamond page ;  prepare gold page, for needed  "last active gold tab" and "show ads" button !
            nextMainPage = typeof(GoldPage);
        }

        public override void InitializeCustomElements()
        {
            Panel panel = this.GetChild<Panel>("TilesPanel");
            // Assigned here so the tab buttons can be changed before AssignReferences runs.
            tabControl = this.GetChild<SubTabControl>("SubTabControl", true);
            BasePage subPage;

            //  setup sub pages
            subPage = Program.RootScene.GetUIInstance<SarielsOfferPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<SarielsPackPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            // A play sub page reused as the third shop tab.
            subPage = Program.RootScene.GetUIInstance<PlayUnlocksPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            //  topmenu: replace tab3 with character unlocks page
            AnchorButton btn = tabControl.GetChild("Subtab3") as AnchorButton;
            btn.IconMaterial.Name = "SubGameUnlocks";
            btn.Visible = true;

            //  setup achievement page, if any are available or unlocked
            if (AchievementManager.AchievementPageRequired())
            {
                subPage = Program.RootScene.GetUIInstance<SarielAchievementPage>();
                panel.Add(subPage);
                subPage.InitializeCustomElements();

                //  topmenu: replace tab4 with achievement page
                btn = tabControl.GetChild("Subtab4") as AnchorButton;
                btn.IconMaterial.Name = "SubAchievementBadge";
                btn.Visible = true;
            }
            else
            {
                // Without the achievement page, the fourth button is hidden so it cannot point
                // past the list of sub pages.
                btn = tabControl.GetChild("Subtab4") as AnchorButton;
                btn.Visible = false;
            }
        }

        // click 4 button ... activate next category or page
        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);

            // true skips nextMainPage and goes straight to PlayPage.
            if (!SuppressSwitchPage)
            {
                SwitchToNextPage(true);
            }
        }
    }
}
