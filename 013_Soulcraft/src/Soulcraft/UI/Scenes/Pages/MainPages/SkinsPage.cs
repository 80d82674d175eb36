/*
 * Builds the skins main page from two sub pages, shapes then pets, added to the tiles panel in
 * that order. The fourth button opens PlayPage, while stepping past the last tab opens ElixirPage.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Base;
using Soulcraft.Engine;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Controls.Groups;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    //*******************************************************************************************
    //  Page: "Skins"
    [HideFromEditor]
    [UICache]
    public class SkinsPage : BaseMainPage
    {
        public SkinsPage() : this(false)
        { }

        public SkinsPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SubMenuSkins";

            TitleIdentifier = "head_skins";

            // Used only when a switch passes false for skipToPlayPage, as SwitchToNextTab does.
            nextMainPage = typeof(ElixirPage);
        }

        public override void InitializeCustomElements()
        {
            Panel panel = this.GetChild<Panel>("TilesPanel");
            BasePage subPage;

            //  setup standard subpages
            subPage = Program.RootScene.GetUIInstance<ShapesPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<SkinsPetsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();
        }

        // click 4 button ... activate next category or page
        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);

            // Passing true means nextMainPage is ignored here.
            SwitchToNextPage(true);
        }
    }
}
