/*
 * Shows a popup when the player is out of hearts and offers four ways on: close back to the play
 * page, open the daily quest page, open the gold packs shop, or pay gold for one heart and start
 * the pending level. Open rebuilds all four bar buttons each time and prices the heart from the
 * reroll cost for the player's level. Update watches the heart count and turns the gold button
 * into a plain play button as soon as hearts are above zero. The caller must set PendingMetaLevel
 * and PendingCampaignLevel before a play action, because PlayLevel hands them straight to
 * TryStartLevel.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Tracker;
using Soulcraft.Campaign;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Level;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [Delta.Utilities.Helpers.Preloading.UICache]
    public class OutOfHeartsPopup : BaseDetailPopup
    {
        private Label hintLabel;

        /// <summary>
        /// Gold cost of one heart. It is recalculated on every Open, shown on button 3 and charged
        /// by OnBuyHeart.
        /// </summary>
        private SecureLong heartPrice;

        /// <summary>
        /// Updated every frame from the heart count. switchedPlayButton latches once button 3 has
        /// become a Play button, so that setup runs only once per opening.
        /// </summary>
        private bool activatePlayButton;
        private bool switchedPlayButton;

        /// <summary>
        /// Level passed to TryStartLevel when the player buys a heart or already has one.
        /// </summary>
        public CampaignLevel PendingCampaignLevel { get; set; }
        public Level.MetaLevel PendingMetaLevel { get; set; }

        public OutOfHeartsPopup() : this(false) { }
        public OutOfHeartsPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.ALL)
        {
            // The popup reuses the "StoryPopup" layout. AssignReferences hides that layout's
            // loading bar and continue label.
            contentName = "StoryPopup";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            hintLabel = GetChild<Label>("HintLabel", true);

            Delta.UserInterface.Controls.Panel loadingBarPanel = GetChild<Delta.UserInterface.Controls.Panel>("PanelLoadingBar", true);
            if (loadingBarPanel != null) loadingBarPanel.Visible = false;

            Label continueLabel = GetChild<Label>("ContinueLabel", true);
            if (continueLabel != null) continueLabel.Visible = false;
        }

        public override void Open()
        {
            // The tracking event is sent before base.Open.
            Tracker.Instance.TrackEvent((int)Soulcraft.Tracking.TrackingEventType.InterstitialOpened, Player.Level, 0, (int)Soulcraft.Engine.InterstitialTypes.BuyHeartPopup);

            base.Open();

            // Casting to long before multiplying keeps the product in 64 bits. For example, a
            // reroll cost of 25 at the player's level gives a heart price of 100.
            heartPrice = (SecureLong)((long)rootScene.GetRerollCost(rootScene.Player.Level) * 4);

            HeaderText = Localization.Get("popuphead_outofhearts");
            DetailText = Localization.Get("popuptext_outofhearts");

            if (buttonBar[0] != null)
            {
                // All handlers are cleared before the new one is attached, so reopening the popup
                // never stacks a second handler on the same button.
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Close, 0, false);
                buttonBar[0].Released += OnCancel;
            }
            if (buttonBar[1] != null)
            {
                buttonBar[1].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Daily, 0, true);
                buttonBar[1].Released += OnPlayDailyQuest;
            }
            if (buttonBar[2] != null)
            {
                buttonBar[2].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[2], ActionButtonState.Goldmember, 0, true);
                buttonBar[2].ButtonLabel.Text = Localization.Get("button_recovery_goldmember");
                buttonBar[2].Released += OnGoToShop;
            }
            if (buttonBar[3] != null)
            {
                buttonBar[3].RemoveAllEventHandlers();
                // Button 3 starts as a gold purchase showing the price. Update may switch it to
                // Play later while its Released handler stays OnBuyHeart.
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Gold, heartPrice, true);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_play_amount", heartPrice.ToString());
                buttonBar[3].Released += OnBuyHeart;
            }

            // Both flags are reset so each opening can switch button 3 again once hearts arrive.
            activatePlayButton = false;
            switchedPlayButton = false;
        }

        public override void Update()
        {
            base.Update();

            // If hearts become positive while the popup is open, for example from a refill, buying
            // is no longer needed and the button switches once to Play at no cost.
            activatePlayButton = rootScene.Player.Hearts > 0;

            if (activatePlayButton && !switchedPlayButton)
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, (SecureLong)0, false);
                switchedPlayButton = true;
            }
        }

        /// <summary>
        /// The same handler serves both states of button 3 and branches on the button's current
        /// ActionState.
        /// </summary>
        private void OnBuyHeart(BaseControl sender)
        {
            if (sender is ActionButton)
            {
                switch (((ActionButton)sender).ActionState)
                {
                    case ActionButtonState.Gold:
                        // The heart is added, the heart timer reset and saving flagged only when
                        // the gold payment succeeds. A failed payment leaves the popup open.
                        if (rootScene.BuyForGold(heartPrice, 21, 0))
                        {
                            rootScene.Player.AddHearts(1);
                            rootScene.Player.ResetHeartsTimer();
                            rootScene.SaveAccountData = true;

                            PlayLevel();
                        }
                        break;
                    case ActionButtonState.Play:
                        PlayLevel();
                        break;
                }
            }
        }

        private void OnCancel(BaseControl sender)
        {
            // Cancelling closes the popup and returns to the play page instead of starting the
            // level.
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(PlayPage));
        }

        private void PlayLevel()
        {
            // The popup closes first, then the pending level is started.
            rootScene.ClosePopupScene();
            rootScene.TryStartLevel(PendingMetaLevel, PendingCampaignLevel);
        }

        private void OnPlayDailyQuest(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(PlayPage), typeof(PlayDailyQuestPage));
        }

        private void OnGoToShop(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
        }
    }
}
