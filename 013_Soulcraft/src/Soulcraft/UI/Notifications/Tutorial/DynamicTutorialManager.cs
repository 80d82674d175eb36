using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;

namespace Soulcraft.UI.Notifications.Tutorial
{
    /// <summary>
    /// Carries the dynamic tutorials on at the state the account data holds.
    /// </summary>
    public class DynamicTutorialManager
    {
        private static DynamicTutorialManager instance;

        public static DynamicTutorialManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DynamicTutorialManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Goes on with a tutorial after its state changed. The social tutorial runs on the league
        /// page up to its hint step; from the defence card purchase on it goes on on the defence
        /// page of the social menu, in tutorial mode.
        /// </summary>
        /// <param name="id">The tutorial.</param>
        public void ResumeTutorial(DynamicTutorialId id)
        {
            RootScene rootScene = Program.RootScene;
            if (id != DynamicTutorialId.Social || !rootScene.AccountData.EnableTutorials ||
                rootScene.AccountData.GetTutorialState(id) != (int)SocialTutorialState.PurchaseDefenseCard)
            {
                return;
            }

            BaseMainPage socialPage = rootScene.GetActivePage() as BaseMainPage;
            if (socialPage == null)
            {
                return;
            }

            foreach (BaseSubPage page in socialPage.GetSubPages())
            {
                SocialDefensePage defensePage = page as SocialDefensePage;
                if (defensePage != null)
                {
                    defensePage.TutorialMode = true;
                    rootScene.SwitchTab(typeof(SocialPage), typeof(SocialDefensePage));
                }
            }
        }
    }
}
