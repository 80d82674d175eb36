/*
 * Shows a potion pack that can only be bought with gold. Open caches the pack tile and its
 * potionItem, disables the soul slot (1), attaches the gold purchase to slot 0, configures that
 * button at once and sets dirtyFlag. HandleDirtyFlag reconfigures it from the tile's
 * PotionGoldPrice and availability. Buying sets dirtyFlag again so the button reflects the new
 * state, and Close detaches the handler.
 */
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [Delta.Utilities.Helpers.Preloading.UICache]
    public class PotionPackDetailPopup : BaseDetailPopup
    {
        protected PotionItem potionItem;
        protected PotionPackTile potionTile;
        public PotionPackDetailPopup() : this(false) { }
        /// <summary>
        /// Uses the LeftOuter and Right button groups instead of Left and Right.
        /// </summary>
        public PotionPackDetailPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.LeftOuter | ButtonFlags.Right)
        {
            contentName = "PotionsPackDetail";
        }
        public override void AssignReferences()
        {
            base.AssignReferences();
            if (HeaderLabel != null)
            {
                HeaderLabel.Text = Localization.Get("popuphead_potion3pack");
            }
            if (DetailLabel != null)
            {
                DetailLabel.Text = Localization.Get("popuptext_potion3pack");
            }
            if (buttonBar[3] != null)
            {
                // Slot 3 becomes the Back button. UpdateLanguage repeats this together with the
                // two texts.
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Back);
            }
        }
        public override void Open()
        {
            base.Open();
            if (LeftCard != null && LeftCard is PotionPackTile)
            {
                potionTile = LeftCard as PotionPackTile;
                potionItem = potionTile.potionItem;
            }
            if (buttonBar[1] != null)
            {
                // The soul slot is left present but disabled, since a pack has no soul purchase
                // here.
                buttonBar[1].Enable = false;
            }
            if (buttonBar[0] != null)
            {
                buttonBar[0].Released += OnBuyPotionForGold;
                // The button is configured straight away, before the dirty-flag refresh runs
                // again.
                UpdateButtons();
            }
            dirtyFlag = true;
        }
        public override void Close()
        {
            base.Close();
            buttonBar[0].Released -= OnBuyPotionForGold;
        }
        private void UpdateButtons()
        {
            // Needs potionTile, which Open sets only when the left card is a PotionPackTile.
            rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, potionTile.PotionGoldPrice, true);
            buttonBar[0].Enable = potionTile.isPotionForGoldAvailable;
        }
        protected internal override void HandleDirtyFlag()
        {
            base.HandleDirtyFlag();
            UpdateButtons();
        }
        public override void UpdateLanguage()
        {
            base.UpdateLanguage();
            if (HeaderLabel != null)
            {
                HeaderLabel.Text = Localization.Get("popuphead_potion3pack");
            }
            if (DetailLabel != null)
            {
                DetailLabel.Text = Localization.Get("popuptext_potion3pack");
            }
            if (buttonBar[3] != null)
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Back);
            }
        }
        /// <summary>
        /// The pack tile performs the purchase. dirtyFlag makes the gold button re-read price and
        /// availability.
        /// </summary>
        private void OnBuyPotionForGold(Delta.UserInterface.Base.BaseElement sender)
        {
            (LeftCard as PotionPackTile).BuyPotionForGold();
            dirtyFlag = true;
        }
    }
}
