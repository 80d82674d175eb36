/*
 * Tells the player they lack souls and offers three ways out: close, go to the gold packs shop, or
 * play the daily quest. It reuses the "StoryPopup" content and hides that layout's loading bar and
 * continue label when they exist. Each Open applies the texts again and rebuilds the button bar,
 * clearing every button's handlers before binding one. Both navigation handlers close the popup
 * before switching tabs.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class NotEnoughSoulsPopup : BaseDetailPopup
    {
        private Label hintLabel;

        #region constructors

        public NotEnoughSoulsPopup() : this(false)
        {
        }

        public NotEnoughSoulsPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right | ButtonFlags.Back)
        {
            contentName = "StoryPopup";
        }

        #endregion constructors


        #region popup related methods

        public override void AssignReferences()
        {
            base.AssignReferences();

            hintLabel = GetChild<Label>("HintLabel", true);
            
            // The loading bar and continue prompt of the story layout are hidden; the null checks
            // let content without them still load.
            var loadingBar = GetChild<Panel>("PanelLoadingBar", true);
            if(loadingBar != null)
            {
                loadingBar.Visible = false;
            }

            var continueLabel = GetChild<Label>("ContinueLabel", true);
            if(continueLabel != null)
            {
                continueLabel.Visible = false;
            }
        }

        public override void Open()
        {
            base.Open();

            SetupLayout();
            SetupButtons();
        }

        private void SetupLayout()
        {
            HeaderText = Localization.Get("popuphead_insufficient_souls");
            DetailText = Localization.Get("popuptext_insufficient_souls");
        }

        #endregion popup related methods

        /// <summary>
        /// Slot 0 closes through OnBack, slot 1 becomes the gold-member button that leads to the
        /// shop, and slot 3 becomes the souls button that leads to the daily quests. Each slot is
        /// skipped if absent, and clearing handlers first stops repeated opens from stacking
        /// callbacks.
        /// </summary>
        private void SetupButtons()
        {
            if(buttonBar[0] != null)
            {
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Close, 0, true);
                buttonBar[0].Released += OnBack;
            }
            if(buttonBar[1] != null)
            {
                buttonBar[1].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Goldmember, 0, false);
                buttonBar[1].ButtonLabel.Text = Localization.Get("goldmember");
                buttonBar[1].Released += OnGoToShop;
            }
            if(buttonBar[3] != null)
            {
                buttonBar[3].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Souls, 0, true);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_play_daily");
                buttonBar[3].Released += OnGotoSoulsQuest;
            }
        }

        #region event handlers

        /// <summary>
        /// Closes first, then opens the gold packs subpage of the gold page.
        /// </summary>
        private void OnGoToShop(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
        }

        /// <summary>
        /// Same order: close the popup, then switch to the daily quest subpage of the play page.
        /// </summary>
        private void OnGotoSoulsQuest(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(PlayPage), typeof(PlayDailyQuestPage));
        }

        #endregion event handlers
    }
}
