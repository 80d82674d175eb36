/*
 * Defines the skins main page, built from the "SubMenuSkins" content. Its constructor registers
 * the page with the hook manager and sets the elixir page as the next main page. Setup fills its
 * tiles panel with the shapes and skins/pets sub-pages. Clicking the fourth button switches to the
 * next page.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Pages.SubPages;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    [UICache]
    [HideFromEditor]
    public class ShapesMainPage : BaseMainPage
    {
        public ShapesMainPage()
            : this(false)
        {
        }

        public ShapesMainPage(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "SubMenuSkins";

            TitleIdentifier = "head_skins";
            nextMainPage = typeof (ElixirPage);
            HookManager.RegisterElement(UIElementIdentifier.ShapesMainPage, this);
        }

        public override void InitializeCustomElements()
        {
            Panel tilesPanel = GetChild<Panel>("TilesPanel");

            // Each sub-page is fetched from the root scene, added to the tiles panel and then
            // given its own custom setup, in that order.
            BasePage shapesPage = Program.RootScene.GetUIInstance<ShapesPage>();            
            tilesPanel.Add(shapesPage);
            shapesPage.InitializeCustomElements();

            BasePage skinsPage = Program.RootScene.GetUIInstance<SkinsPetsPage>();
            tilesPanel.Add(skinsPage);
            skinsPage.InitializeCustomElements();
        }

        protected override void Button4Clicked(BaseControl sender)
        {
            // The base button handling runs before the switch to the next main page.
            base.Button4Clicked(sender);
            SwitchToNextPage(true);
        }
    }
}
