/*
 * Shows a card for the potion well, which refills the player's potions for gold. Refresh tints it
 * gold while the account's stored potion amount is below the maximum and dark blue otherwise.
 * Opening details shows a refreshed clone of the tile in the potion well popup, and Buy performs
 * the paid refill.
 */
namespace Soulcraft.UI.Tiles
{
    using Delta;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.Entities.Units.Player;
    using Soulcraft.Helpers;
    using Soulcraft.UI.Scenes.Popups.Menu;
    using Soulcraft.UI.Scenes.Tiles;
    
    [HideFromEditorAttribute()]
    [UICacheAttribute()]
    public class PotionWellTile : BaseTile
    {
        
        private Panel imagePanel;
        
        public PotionWellTile()
            : this(false)
        {
        }
        
        public PotionWellTile(bool constructFromContent)
            : base(constructFromContent)
        {
            // Loads the SarielTile content, whose SarielPicture panel carries the well image.
            this.contentName = "SarielTile";
        }
        
        public override void AssignReferences()
        {
            base.AssignReferences();
            imagePanel = GetChild<Panel>("SarielPicture", true);
        }
        
        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();
            detailsPopup = rootScene.GetUIInstance<PotionWellPopup>();
        }
        
        public override void Refresh()
        {
            base.Refresh();
            Title = Delta.UserInterface.I18n.Localization.Get("tilehead_potionwell");
            imagePanel.DefaultMaterial.Name = "PotionWell3";
            
            // The gold tint marks a well with room to refill; at or above
            // BasePlayer.MaxPotionCount the tint is dark blue.
            if (rootScene.AccountData.PotionWellAmount < BasePlayer.MaxPotionCount)
            {
                DefaultMaterial.BlendColor = TileColor_Gold;
            }
            else
            {
                DefaultMaterial.BlendColor = TileColor_DarkBlue;
            }
        }
        
        protected override void OnOpenDetailsPopup(Delta.UserInterface.Base.BaseElement sender)
        {
            // The clone is refreshed before it is shown so that its tint matches the current
            // potion amount.
            PotionWellTile leftCard = rootScene.GetClonedTile<PotionWellTile>();
            leftCard.Refresh();
            PotionWellPopup popup = detailsPopup as PotionWellPopup;
            popup.LeftCard = leftCard;
            popup.HeaderText = Delta.UserInterface.I18n.Localization.Get("tilehead_potionwell");
            popup.DetailText = Delta.UserInterface.I18n.Localization.Get("popuptext_potionwell");
            base.OnOpenDetailsPopup(sender);
        }
        
        public void Buy()
        {
            // Nothing changes unless BuyForGold succeeds. On success the account amount is set to
            // the maximum, copied to the player's potions, and SaveAccountData flags the account
            // for saving.
            if (rootScene.BuyForGold(ShopHelper.GetPotionWellCost(), 33, 0))
            {
                rootScene.AccountData.PotionWellAmount = BasePlayer.MaxPotionCount;
                rootScene.Player.Potions = rootScene.AccountData.PotionWellAmount;
                rootScene.SaveAccountData = true;
            }
        }
    }
}
