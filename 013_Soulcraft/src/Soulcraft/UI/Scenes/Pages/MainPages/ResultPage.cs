/*
 * Builds the result main page around a single RewardPage sub page and shows the fourth bar button.
 * With no nextMainPage set, SwitchToNextPage falls back to PlayPage.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Tiles;
using Delta.Platforms.MonoDroid;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    //  Page: "Star Screen" 
    [HideFromEditor]
    [UICache]
    public class ResultPage : BaseMainPage
    {
        public ResultPage() : this(false)
        { }

        public ResultPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SubMenuResult";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            // Runs after base.AssignReferences; buttonBar must hold at least four entries.
            buttonBar[3].Visible = true;
        }

        public override void InitializeCustomElements()
        {
            Panel panel = this.GetChild<Panel>("TilesPanel");

            //  setup sub pages
            BasePage subPage;

            subPage = Program.RootScene.GetUIInstance<RewardPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();
        }
    }
}
