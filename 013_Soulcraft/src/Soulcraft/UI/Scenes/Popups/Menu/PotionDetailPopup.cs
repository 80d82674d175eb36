/*
 * Shows the details of one potion tile and lets the player buy it for gold (button slot 0) or
 * souls (slot 1). Open takes the left card as the potion tile, attaches both purchase handlers and
 * sets dirtyFlag. HandleDirtyFlag then rebuilds the buttons from the tile's prices and
 * availability. Each purchase sets dirtyFlag again, so the buttons show the tile's new state, and
 * Close detaches the handlers. A potion shown from inside a package (PackagePotionTile) gets no
 * purchase buttons, and Back on it returns to the package's popup.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [Delta.Utilities.Helpers.Preloading.UICache]
    public class PotionDetailPopup : BaseDetailPopup
    {
        /// <summary>
        /// Set in Open only when the left card is a PotionTile. The non-package branch of
        /// UpdateButtons reads it directly, so it must be set by then.
        /// </summary>
        protected PotionTile potionTile;
        public PotionDetailPopup() : this(false) { }

        /// <summary>
        /// The default layout uses the Left and Right button groups.
        /// </summary>
        public PotionDetailPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Left | ButtonFlags.Right) { }

        public PotionDetailPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
        {
            contentName = "PotionDetails";
        }

        /// <summary>
        /// Sets the localized header and detail text and turns slot 3 into a Back button.
        /// UpdateLanguage repeats the same three steps, so a language switch refreshes them.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            if (HeaderLabel != null)
            {
                HeaderLabel.Text = Localization.Get("popuphead_potion");
            }
            if (DetailLabel != null)
            {
                DetailLabel.Text = Localization.Get("popuptext_potion");
            }
            if (buttonBar[3] != null)
            {
                buttonBar[3].ActionState = ActionButtonState.Back;
            }
        }

        public override void Open()
        {
            base.Open();
            if (LeftCard != null && LeftCard is PotionTile)
            {
                potionTile = LeftCard as PotionTile;
            }
            // Handlers attached here are removed in Close. Every Open needs a matching Close, or
            // one press would run the purchase once for each extra subscription.
            if (buttonBar[1] != null)
            {
                buttonBar[1].Released += OnBuyPotionForSoul;
            }
            if (buttonBar[0] != null)
            {
                buttonBar[0].Released += OnBuyPotionForGold;
            }

            dirtyFlag = true;
        }

        public override void Close()
        {
            base.Close();
            buttonBar[0].Released -= OnBuyPotionForGold;
            buttonBar[1].Released -= OnBuyPotionForSoul;
        }

        /// <summary>
        /// For a potion inside a package, slots 0–2 are hidden and only the Back button in slot 3
        /// remains. Otherwise the gold and soul buttons show the item's prices and are enabled only
        /// when the tile reports that purchase as available.
        /// </summary>
        private void UpdateButtons()
        {
            if (LeftCard is PackagePotionTile)
            {
                if (buttonBar[0] != null)
                {
                    buttonBar[0].Visible = false;
                }
                if (buttonBar[1] != null)
                {
                    buttonBar[1].Visible = false;
                }
                if (buttonBar[2] != null)
                {
                    buttonBar[2].Visible = false;
                }
            }
            else
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, potionTile.potionItem.GoldPrice, true);
                buttonBar[0].Enable = potionTile.isPotionForGoldAvailable;
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Souls, potionTile.potionItem.SoulPrice, true);
                buttonBar[1].Enable = potionTile.isPotionForSoulAvailable;
            }
        }

        /// <summary>
        /// Runs the base refresh first, then re-reads prices and availability into the buttons.
        /// </summary>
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
                HeaderLabel.Text = Localization.Get("popuphead_potion");
            }
            if (DetailLabel != null)
            {
                DetailLabel.Text = Localization.Get("popuptext_potion");
            }
            if (buttonBar[3] != null)
            {
                buttonBar[3].ActionState = ActionButtonState.Back;
            }
        }

        /// <summary>
        /// The tile performs the purchase. Setting dirtyFlag afterwards makes the buttons pick up
        /// the tile's changed availability.
        /// </summary>
        private void OnBuyPotionForGold(Delta.UserInterface.Base.BaseElement sender)
        {
            (LeftCard as PotionTile).BuyPotionForGold();
            dirtyFlag = true;
        }

        private void OnBuyPotionForSoul(Delta.UserInterface.Base.BaseElement sender)
        {
            (LeftCard as PotionTile).BuyPotionForSoul();
            dirtyFlag = true;
        }

        /// <summary>
        /// A packaged potion closes this popup and reopens its package's popup before the base Back
        /// handling runs.
        /// </summary>
        public override void OnBack(BaseControl sender)
        {
            if (LeftCard is PackagePotionTile)
            {
                rootScene.ClosePopupScene();
                rootScene.OpenPopupScene((LeftCard as PackagePotionTile).PackagePopup);
            }
            base.OnBack(sender);
        }
    }
}
