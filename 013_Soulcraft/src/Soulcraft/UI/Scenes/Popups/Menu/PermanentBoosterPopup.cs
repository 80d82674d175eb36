/*
 * Offers a permanent version of the booster shown on the left card. Open sets the texts, switches
 * the tile to its permanent layout, and binds a gold buy button. A successful purchase sets the
 * booster's flag in the account, flags the account for saving, passes the flags to the player and
 * leaves through OnBack. A failed purchase leaves the popup open.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Helpers;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;


namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [HideFromEditor]
    [UICache]
    public class PermanentBoosterPopup : BaseDetailPopup
    {
        #region constructors

        public PermanentBoosterPopup() : this(false)
        {
        }

        public PermanentBoosterPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Right | ButtonFlags.Back)
        {
        }

        public PermanentBoosterPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
        {
            contentName = "PotionDetails";
        }

        #endregion constructors


        #region popup related methods

        public override void Open()
        {
            base.Open();

            HeaderText = Localization.Get("popuphead_permaboost");
            DetailText = Localization.Get("popuptext_permaboost");

            // The tile is switched to its permanent layout and refreshed before the buy button is
            // set up; other card types are left unchanged.
            BoosterTile boosterTile = LeftCard as BoosterTile;
            if(boosterTile != null)
            {
                boosterTile.UsePermanentBoosterLayout = true;
                boosterTile.Refresh();
            }

            // Clearing handlers keeps repeated opens from binding several purchase handlers.
            buttonBar[0].RemoveAllEventHandlers();
            rootScene.SetupButton(buttonBar[0], Buttons.ActionButtonState.Gold, ShopHelper.GetPermanentBoostGoldPrice(), true);
            buttonBar[0].SetLayout(Buttons.ActionButton.LayoutType.Elite);
            buttonBar[0].Released += OnBuyPermanentBooster;
        }

        #endregion popup related methods

        #region Event Handlers

        private void OnBuyPermanentBooster(BaseControl sender)
        {
            BoosterTile boosterTile = LeftCard as BoosterTile;
            if (boosterTile != null)
            {
                // The booster type is used as the purchase argument and also, minus one, as the
                // index into PermanentBoosters. For example, type value 1 maps to slot 0.
                EssenceType addBooster = boosterTile.Type;
                if(rootScene.BuyForGold(ShopHelper.GetPermanentBoostGoldPrice(), 34, (int) addBooster))
                {
                    rootScene.AccountData.PermanentBoosters[(int)addBooster - 1] = true;
                    rootScene.SaveAccountData = true;

                    // Passes the updated flags to the current player as well as storing them in
                    // the account data.
                    rootScene.Player.SetPermanentBoosters(rootScene.AccountData.PermanentBoosters);

                    // Leaves through the back path only after a successful purchase.
                    OnBack(sender);
                }
            }
        }

        #endregion Event Handlers
    }
}
