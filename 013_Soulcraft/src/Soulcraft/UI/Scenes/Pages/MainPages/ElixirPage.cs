/*
 * Builds the elixirs main page from a visible potions sub page and a booster sub page. The booster
 * page's Subtab2 button is hidden and disabled, so the booster page opens only through SwitchTab.
 * The fourth button sends the player to PlayPage, while stepping past the last tab goes to
 * ItemsPage.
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
    //  Page: "Shop -> Elixirs"
    [HideFromEditor]
    [UICache]
    public class ElixirPage : BaseMainPage
    {
        public ElixirPage() : this(false)
        { }

        public ElixirPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SubMenuElixir";

            TitleIdentifier = "head_elixirs";

            // Registers this page with the hook manager under the ElixirPage identifier.
            BaseElement.HookManager.RegisterElement(UIElementIdentifier.ElixirPage, this);

            //  skip weapons page ;  prepare items page, for needed  "recheck inventory" button !
            nextMainPage = typeof(ItemsPage);
        }

        public override void InitializeCustomElements()
        {
            Panel panel = this.GetChild<Panel>("TilesPanel");
            BasePage subPage;

            //  setup sub pages
            subPage = Program.RootScene.GetUIInstance<ElixirPotionsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            tabControl = this.GetChild<SubTabControl>("SubTabControl", true);
            // Subtab2 must exist, as the cast result is used without a null check;
            // AddHiddenSubPage below hides it again and also disables it.
            AnchorButton anchorButton = tabControl.GetChild("Subtab2") as AnchorButton;
            anchorButton.Visible = false;  //  hide second tab >> remove elixirs category

            // Added to the panel after the potions page.
            AddHiddenSubPage(panel, Program.RootScene.GetUIInstance<ElixirBoosterPage>(), "Subtab2");
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
        }

        // click 4 button ... activate next category or page
        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);

            // Passing true ignores nextMainPage.
            SwitchToNextPage(true);   //  skip to play page
        }
    }
}
