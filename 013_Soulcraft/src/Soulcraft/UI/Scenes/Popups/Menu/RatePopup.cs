/*
 * Asks the player to rate the game. Open logs a tracking event, then shows only two buttons: slot
 * 0 as "no thanks" and slot 3 as "rate us". Rating marks the account as rated, requests a save,
 * closes the popup and opens the store listing in a browser. Both choices end by switching to the
 * SarielsShopPage tab with its SarielsOfferPage sub-page. Close detaches both handlers.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    class RatePopup : BaseDetailPopup
    {
        public RatePopup() : this(false) { }
        public RatePopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.LeftOuter | ButtonFlags.Right)
        {
            contentName = "RatePopup";
        }
        public override void Open()
        {
            // The event is logged before base.Open runs, with the player's level as one parameter.
            Tracker.Instance.TrackEvent(21, Player.Level, 0, 12);

            base.Open();

            if (buttonBar[0] != null)
            {
                buttonBar[0].AutoScaleChildren = false;
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Close);
                // The Close setup is kept but relabeled with the "no thanks" text.
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_no_thanks");
                buttonBar[0].Released += OnNoThanks;
            }
            if (buttonBar[1] != null)
            {
                // Slots 1 and 2 are hidden, leaving only the two choices.
                buttonBar[1].Visible = false;
            }
            if (buttonBar[2] != null)
            {
                buttonBar[2].Visible = false;
            }
            if (buttonBar[3] != null)
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Register);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_rate_us");
                buttonBar[3].Released += OnRate;
            }
        }
        public override void Close()
        {
            base.Close();

            if (buttonBar[0] != null)
            {
                buttonBar[0].Released -= OnNoThanks;
            }
            if (buttonBar[3] != null)
            {
                buttonBar[3].Released -= OnRate;
            }
        }
        private void OnRate(BaseControl sender)
        {
            if (rootScene != null)
            {
                // The Rated flag and save request are skipped when there is no account data. The
                // popup still closes and the site still opens.
                if (rootScene.AccountData != null)
                {
                    rootScene.AccountData.Rated = true;
                    rootScene.SaveAccountData = true;
                }
            }
            
            rootScene.ClosePopupScene();
            string url = "";

            url = "https://market.android.com/details?id=de.welvofen.soulcraftdefault";

            BralaVan.Application.Window.OpenWebsite(url);

            // Both outcomes leave the player on the same shop offer sub-page.
            rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
        }
        private void OnNoThanks(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
        }
    }
}
