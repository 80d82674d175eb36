/*
 * Lets the player buy more potion well capacity for gold. SetupButtons shows a gold buy button
 * while the account's well amount is below BasePlayer.MaxPotionCount and hides it once that limit
 * is reached. It also hides the second slot. After each purchase the left tile buys and refreshes
 * itself, and the buttons are rebuilt, so the button disappears when the limit is hit.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities.Units.Player;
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
    public class PotionWellPopup : BaseDetailPopup
    {
        #region constructors

        public PotionWellPopup() : this(false)
        {
        }

        public PotionWellPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Right | ButtonFlags.Left | ButtonFlags.Back)
        {
        }

        public PotionWellPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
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

        #endregion popup related methods

        #region Event Handlers

        private void OnBuyWell(BaseElement sender)
        {
            // Ignored unless the left card is a PotionWellTile; the tile performs the purchase.
            PotionWellTile potionWellTile = LeftCard as PotionWellTile;
            if (potionWellTile != null) {
                potionWellTile.Buy();
                potionWellTile.Refresh();
                SetupButtons();
            }
        }

        private void SetupButtons()
        {
            // The stored amount is compared as an int against the player's maximum potion count.
            if ((int)rootScene.AccountData.PotionWellAmount < BasePlayer.MaxPotionCount) {
                // Cleared before binding, because SetupButtons runs on every open and after every
                // purchase.
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, ShopHelper.GetPotionWellCost(), true);
                buttonBar[0].Released += OnBuyWell;
                buttonBar[0].SetLayout(ActionButton.LayoutType.Elite);
            } else {
                buttonBar[0].Visible = false;
            }

            // The second slot is hidden only when it exists.
            if(buttonBar[1] != null)
            {
                buttonBar[1].Visible = false;
            }
        }

        #endregion Event Handlers
    }
}
