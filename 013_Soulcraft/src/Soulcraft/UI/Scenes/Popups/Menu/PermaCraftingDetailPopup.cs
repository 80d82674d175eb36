/*
 * Sells the permanent crafting discount for gold from within the essence crafting flow.
 * SetupButtons offers the buy button only while the stored discount level is 0, and always hides
 * the second slot. After a successful purchase the level is raised and the account is flagged for
 * saving. The left essence tile's crafting cost is then recomputed at the new discount, and the
 * buttons are rebuilt, which hides the buy button. Going back assigns the parent essence popup's
 * crafting item to itself.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [HideFromEditor]
    [UICache]
    public class PermaCraftingDetailPopup : BaseDetailPopup
    {
        /// <summary>
        /// The item being crafted. Its buff count and level feed the recomputed price, so it must
        /// be set before a purchase whenever the left card is an EssenceTile.
        /// </summary>
        public Item CraftingItem { get; set; }

        #region constructors

        public PermaCraftingDetailPopup() : this(false)
        {
        }

        public PermaCraftingDetailPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Right | ButtonFlags.Left | ButtonFlags.Back)
        {
        }

        public PermaCraftingDetailPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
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
            // The next level to buy, and only level 1 is ever offered. For example, a stored level
            // 0 gives 1 and shows the button, while a stored level 1 gives 2 and hides it.
            int addLevel = rootScene.AccountData.PermanentCraftingDiscountLevel + 1;
            if(addLevel == 1)
            {
                // Cleared before binding, so each rebuild leaves exactly one purchase handler.
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, ShopHelper.GetPermanentCraftingDiscountPrice(addLevel), true);
                buttonBar[0].SetLayout(ActionButton.LayoutType.Elite);
                buttonBar[0].Released += OnBuyPermanentCraftingDiscount;
            }
            else
            {
                buttonBar[0].Visible = false;
            }

            buttonBar[1].Visible = false;
        }

        #endregion popup related methods

        private void OnBuyPermanentCraftingDiscount(BaseControl sender)
        {
            ActionButton actionButton = sender as ActionButton;
            if(actionButton != null)
            {
                // Only a button in the Gold state triggers a purchase; any other state falls
                // through and does nothing.
                switch(actionButton.ActionState)
                {
                    case ActionButtonState.Gold:
                        {
                            int addLevel = rootScene.AccountData.PermanentCraftingDiscountLevel + 1;
                            // The price is read again here from the current level. The stored
                            // level changes only if BuyForGold reports success.
                            if(rootScene.BuyForGold(ShopHelper.GetPermanentCraftingDiscountPrice(addLevel), 36, addLevel))
                            {
                                rootScene.AccountData.PermanentCraftingDiscountLevel += 1;
                                rootScene.SaveAccountData = true;

                                EssenceTile essenceTile = LeftCard as EssenceTile;
                                if(essenceTile != null)
                                {
                                    // The quality priced is one below the item's buff count; for
                                    // example, three buffs give (ItemQuality)2.
                                    int itemQualityMountCount = CraftingItem.BuffList.Count;
                                    ItemQuality addQuality = (ItemQuality)(itemQualityMountCount - 1);

                                    essenceTile.CraftingCost = new SecureLong(ItemHelper.GetCraftingBuffPrice(addQuality, CraftingItem.Level, rootScene.Player.Level, true, rootScene.AccountData.PermanentCraftingDiscountLevel));
                                    essenceTile.Refresh();
                                }

                                // Rebuilding after the level change hides the buy button, because
                                // addLevel is now 2.
                                SetupButtons();
                            }
                        }
                        break;
                }
            }
        }

        public override void OnBack(BaseControl sender)
        {
            base.OnBack(sender);
            EssencePopup essencePopup = ParentPopup as EssencePopup;
            if(essencePopup != null)
            {
                essencePopup.CraftingItem = essencePopup.CraftingItem;
            }
        }
    }
}
