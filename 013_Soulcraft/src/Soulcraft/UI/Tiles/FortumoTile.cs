/*
 * Shows a gold-package card for buying through the Fortumo billing service. AssignReferences
 * fetches the gold detail popup and the Fortumo package. The details popup receives a cloned tile
 * plus localized header and text, and BuyGold queues a purchase command carrying that package's id
 * on the gold packs page.
 */
namespace Soulcraft.UI.Tiles
{
    using Delta;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Helpers.Threading;
    using Soulcraft.Billing;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups.Menu;
    using Soulcraft.UI.Scenes.Tiles;
    
    [UICacheAttribute()]
    [HideFromEditorAttribute()]
    public class FortumoTile : BaseTile
    {
        private SoulcraftGoldPackage fortumoGoldPage;
        
        public FortumoTile()
            : this(false)
        {
        }
        
        public FortumoTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "FortumoTile";
            
        }
        
        protected override void OnOpenDetailsPopup(Delta.UserInterface.Base.BaseElement sender)
        {
            // Proceeds only if the popup fetched in AssignReferences is a GoldDetailPopup;
            // otherwise nothing opens.
            GoldDetailPopup popup = detailsPopup as GoldDetailPopup;
            if (popup != null)
            {
                FortumoTile leftCard = rootScene.GetClonedTile<FortumoTile>();
                popup.LeftCard = leftCard;
                popup.HeaderText = Delta.UserInterface.I18n.Localization.Get("tilehead_fortumo_billing");
                popup.DetailText = Delta.UserInterface.I18n.Localization.Get("popuptext_fortumo_billing");
                base.OnOpenDetailsPopup(sender);
            }
        }
        
        public override void AssignReferences()
        {
            base.AssignReferences();
            detailsPopup = Program.RootScene.GetUIInstance<Soulcraft.UI.Scenes.Popups.Menu.GoldDetailPopup>();
            
            fortumoGoldPage = SoulcraftGoldPackageManager.GetFortumoPackage();
        }
        
        public override void Refresh()
        {
            base.Refresh();
            
            // Set after base.Refresh so that this localized heading is what the title ends up
            // showing.
            titleLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilehead_fortumo_billing");
        }
        
        internal void BuyGold()
        {
            // The purchase is not run here. It is queued as a command on the GoldPacksPage,
            // carrying the package id and the Fortumo service value.
            PurchaseServices service = PurchaseServices.Fortumo;

            GoldPacksPage page = Program.RootScene.GetUIInstance<GoldPacksPage>();
            page.AddCommand(new CommandTwo<GoldPacksMessage, string, PurchaseServices>(GoldPacksMessage.Purchase, fortumoGoldPage.PackageId, service));
        }
    }
}
