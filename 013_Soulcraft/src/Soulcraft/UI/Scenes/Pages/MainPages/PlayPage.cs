/*
 * Builds the play main page from campaign, daily quest, quests and custom sub pages on tabs, plus
 * a multiplayer sub page reached only by code. It gives Subtab2 to Subtab4 new icon materials and
 * makes them visible. It also exposes fields for a selected multiplayer level, campaign level and
 * game mode. With nextMainPage null, leaving past the last tab opens PlayPage again.
 */
using Delta.Platforms.MonoDroid;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Controls.Groups;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Tiles;
using Soulcraft.Campaign;
using Soulcraft.Level;
using Soulcraft.UI.Hooks;
using Soulcraft.Engine.Achievements;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    //*******************************************************************************************
    //  Page: "Play" 
    [HideFromEditor]
    [UICache]
    public class PlayPage : BaseMainPage
    {
        /// <summary>
        /// Public selection state; it starts null, and nothing in this class reads it.
        /// </summary>
        public MetaLevel SelectedMultiplayerLevel = null;
        public CampaignLevel SelectedCampaignLevel = null;

        public BasePlayPage LastSelectedGameMode;

        public PlayPage() : this(false)
        { }

        public PlayPage(bool constructFromContent) : base(constructFromContent)
        {
            SelectedMultiplayerLevel = null;
            SelectedCampaignLevel    = null;

            contentName = "SubMenuPlay";

            TitleIdentifier = "head_play";

            // Registers this page with the hook manager under the PlayPage identifier.
            BaseElement.HookManager.RegisterElement(UIElementIdentifier.PlayPage, this);

            // Null makes SwitchToNextPage fall back to PlayPage.
            nextMainPage = null;  //  default
        }

        public override void InitializeCustomElements()
        {
            //  setup main tab control
            tabControl = this.GetChild<SubTabControl>("SubTabControl", true);

            Panel panel = this.GetChild<Panel>("TilesPanel");

            BasePage subPage;

            //  setup sub pages
            subPage = Program.RootScene.GetUIInstance<PlayCampaignPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<PlayDailyQuestPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();
            
            //  topmenu: replace tab2 with daily quest page
            AnchorButton btn = tabControl.GetChild("Subtab2") as AnchorButton;
            btn.IconMaterial.Name = "SubGameDailyquest";
            btn.Visible = true;

            btn = tabControl.GetChild("Subtab3") as AnchorButton;
            btn.IconMaterial.Name = "SubGameQuests";
            btn.Visible = true;

            btn = tabControl.GetChild("Subtab4") as AnchorButton;
            btn.IconMaterial.Name = "SubGameCustom";
            btn.Visible = true;

            // Subtab5 is hidden: the fifth sub page (multiplayer) is only opened by code.
            btn = tabControl.GetChild("Subtab5") as AnchorButton;
            btn.Visible = false;

            // The panel order ends up as campaign, daily quest, quests, custom, then multiplayer.
            subPage = Program.RootScene.GetUIInstance<PlayQuestsPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            subPage = Program.RootScene.GetUIInstance<PlayCustomPage>();
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            // AddHiddenSubPage also disables Subtab5, so tab stepping skips the multiplayer page.
            AddHiddenSubPage(panel, Program.RootScene.GetUIInstance<PlayMultiplayerPage>(), "Subtab5");
        }
    }
}
