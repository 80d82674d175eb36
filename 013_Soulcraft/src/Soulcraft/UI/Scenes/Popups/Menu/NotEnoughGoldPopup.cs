/*
 * Tells the player they lack gold and offers three ways on: close, go to the daily quest page, or
 * go to the gold pack shop. It reuses a story popup layout and hides that layout's loading bar and
 * continue label. Opening records a tracking event before the base open, then sets the texts and
 * rewires each button that is present. Old handlers are cleared first, so each opening leaves one
 * handler per button.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    class NotEnoughGoldPopup : BaseDetailPopup
    {
        Label hintLabel;

        public NotEnoughGoldPopup() : this(false)
        {
        }

        public NotEnoughGoldPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Close | ButtonFlags.Login)
        {
            contentName = "StoryPopup";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            // The loading bar and continue label are optional in the layout; each is hidden only
            // if it is found.
            hintLabel = GetChild<Label>("HintLabel", true);

            Panel loadingBar = GetChild<Panel>("PanelLoadingBar", true);
            if (loadingBar != null)
                loadingBar.Visible = false;

            Label continueLabel = GetChild<Label>("ContinueLabel", true);
            if (continueLabel != null)
                continueLabel.Visible = false;
        }

        public override void Open()
        {
            // Sent on every open, before base.Open, with the player's level and fixed remaining
            // arguments.
            Tracker.Instance.TrackEvent((int)Soulcraft.Tracking.TrackingEventType.InterstitialOpened,
                                           Player.Level,
                                           0,
                                           19,
                                           0,
                                           "");
            base.Open();
            HeaderText = Localization.Get("popuphead_insufficient_gold");
            DetailText = Localization.Get("popuptext_insufficient_gold");

            // Each slot is checked for null, so a layout without that button is simply skipped.
            if (buttonBar[0] != null)
            {
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Close, buy: true);
                buttonBar[0].Released += OnCancel;
            }
            if (buttonBar[1] != null)
            {
                buttonBar[1].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Daily);
                buttonBar[1].Released += OnPlayDailyQuest;
            }
            if (buttonBar[3] != null)
            {
                buttonBar[3].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Gold, buy: true);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_get_gold");
                buttonBar[3].Released += OnGoToShop;
            }
        }

        void OnCancel(BaseControl sender)
        {
            rootScene.ClosePopupScene();
        }

        /// <summary>
        /// Each navigation handler closes the popup first and then switches to the target page and
        /// sub-page.
        /// </summary>
        void OnPlayDailyQuest(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(PlayPage), typeof(PlayDailyQuestPage));
        }

        void OnGoToShop(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
        }
    }
}
