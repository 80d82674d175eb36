/*
 * Sells the permanent item discount for gold, following the same pattern as the crafting discount
 * popup. The buy button appears only while the stored level is 0, and the second slot is always
 * hidden. A successful purchase raises the level, flags the account for saving, refreshes the left
 * forge tile and rebuilds the buttons, which hides the buy button. Going back also asks the active
 * page to update its content.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Helpers;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [HideFromEditor]
    [UICache]
    public class PermaItemDetailPopup : BaseDetailPopup
    {
        #region constructors

        public PermaItemDetailPopup() : this(false)
        {
        }

        public PermaItemDetailPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Right | ButtonFlags.Left | ButtonFlags.Back)
        {
        }

        public PermaItemDetailPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
        {
            contentName = "PotionDetails";
        }

        #endregion constructors


        #region popup related methods

        public override void Open()
        {
            base.Open();

            SetupButtons();
        }

        private void SetupButtons()
        {
            // Only level 1 is offered: a stored level 0 gives 1 and shows the button, while any
            // higher stored level hides it.
            int addLevel = rootScene.AccountData.PermanentItemDiscountLevel + 1;
            if(addLevel == 1)
            {
                // Cleared before binding, so repeated opens or rebuilds keep a single purchase
                // handler.
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, ShopHelper.GetPermanentItemDiscountPrice(addLevel), true);
                buttonBar[0].SetLayout(ActionButton.LayoutType.Elite);
                buttonBar[0].Released += OnBuyPermanentItemDiscount;
            }
            else
            {
                buttonBar[0].Visible = false;
            }

            buttonBar[1].Visible = false;
        }

        #endregion popup related methods

        private void OnBuyPermanentItemDiscount(BaseControl sender)
        {
            ActionButton actionButton = sender as ActionButton;
            if(actionButton != null)
            {
                switch(actionButton.ActionState)
                {
                    case ActionButtonState.Gold:
                        {
                            int addLevel = rootScene.AccountData.PermanentItemDiscountLevel + 1;
                            // The price is computed again from the current level. The stored level
                            // is incremented only when BuyForGold succeeds.
                            if(rootScene.BuyForGold(ShopHelper.GetPermanentItemDiscountPrice(addLevel), 35, addLevel))
                            {
                                rootScene.AccountData.PermanentItemDiscountLevel += 1;
                                rootScene.SaveAccountData = true;

                                // Only the forge tile is refreshed here, and no price is passed to
                                // it.
                                SarielsForgeTile sarielsForgeTile = LeftCard as SarielsForgeTile;
                                if(sarielsForgeTile != null)
                                {
                                    sarielsForgeTile.Refresh();
                                }

                                SetupButtons();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the base back behaviour first, then refreshes the active page so it picks up any
        /// discount bought here.
        /// </summary>
        public override void OnBack(BaseControl sender)
        {
            base.OnBack(sender);
            rootScene.GetActivePage().UpdatePageContent();
        }
    }
}
