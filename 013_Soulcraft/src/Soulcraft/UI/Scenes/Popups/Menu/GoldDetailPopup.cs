/*
 * A detail popup for a gold pack tile, which is shown as LeftCard. Open sets up action button 0
 * with the pack's localized price. For ordinary packs the button buys the pack; for promotional
 * packs it switches to the gold shop tab. Each branch removes the other handler, and Close removes
 * both, so at most one stays attached while the popup is open. A purchase goes through
 * GoldPacksPage.Buy and then closes the popup via OnBack.
 */
using System.ComponentModel;

using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Datatypes.AntiHack;

using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class GoldDetailPopup : BaseDetailPopup
    {
        #region Member

        [Browsable( false )]
        public string GoldPackageIdentifier;

        [Browsable( false )]
        public long GoldValue;

        #endregion

        #region Construction

        public GoldDetailPopup() : this( false )
        {
        }

        public GoldDetailPopup( bool constructFromContent ) : base( constructFromContent, ButtonFlags.Back | ButtonFlags.Right )
        {
            contentName = "BuyGoldPack";
        }

        #endregion

        #region Methods

        public override void Open()
        {
            base.Open();

            if( buttonBar[0] != null )
            {
                // LeftCard is expected to be a GoldTile. For promotional packs the price label set
                // here is replaced by the "button_get_gold" text.
                rootScene.SetupButton( buttonBar[0], ActionButtonState.Dollar, 0, true, ( LeftCard as GoldTile ).GoldPackage.LocalizedPrice );

                if( !( LeftCard as GoldTile ).IsPromotional )
                {
                    buttonBar[0].Released += OnBuyGold;
                    buttonBar[0].Released -= OnGotoGoldShop;
                }
                else
                {
                    buttonBar[0].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get( "button_get_gold" );

                    buttonBar[0].Released -= OnBuyGold;
                    buttonBar[0].Released += OnGotoGoldShop;
                }
            }
        }

        public override void Close()
        {
            base.Close();

            if( buttonBar[0] != null )
            {
                buttonBar[0].Released -= OnBuyGold;
                buttonBar[0].Released -= OnGotoGoldShop;
            }
        }

        private void OnBuyGold( BaseControl sender )
        {
            // The purchase is handed to GoldPacksPage, and the popup then closes through OnBack,
            // the same path the Back button takes.
            GoldPacksPage gppage = rootScene.GetUIInstance<GoldPacksPage>();
            gppage.Buy( LeftCard as GoldTile );

            //Close popup
            OnBack( sender );
        }

        private void OnGotoGoldShop( BaseControl sender )
        {
            // The popup scene is closed first, then the root scene switches to the GoldPage tab.
            rootScene.ClosePopupScene();
            rootScene.SwitchTab( typeof( GoldPage ) );
        }

        #endregion
    }
}
