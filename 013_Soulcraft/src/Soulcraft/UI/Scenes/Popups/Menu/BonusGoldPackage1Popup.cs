/*
 * Offers the "gold8" gold package as a special deal. Each Open records a tracking event, builds a
 * gold tile for the package, and fills the detail text before the base open runs. It then turns
 * slot 0 into a decline button that goes to the shop and slot 3 into a buy button that goes to the
 * gold packs page, and hides the two middle slots. Close removes both handlers, so reopening does
 * not attach them twice.
 */
using Soulcraft.Billing;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class BonusGoldPackage1Popup : BaseDetailPopup
	{
	
		public BonusGoldPackage1Popup() : this(false) { }
		public BonusGoldPackage1Popup(bool constructFromContent) : base(constructFromContent, ButtonFlags.No | ButtonFlags.Yes)
		{
			contentName = "SpecialOfferPopup";
		}

		
		public override void Open()
		{
			// Records an analytics event each time the popup opens.
			Tracker.Instance.TrackEvent(21, Player.Level, 0, 14, 0,
			 "DiamondBonus");

			GoldTile tile = Program.RootScene.GetClonedTile<GoldTile>();
			tile.GoldPackage = SoulcraftGoldPackageManager.ProductByPackageName("gold8");
			tile.IsPromotional = false;
			LeftCard = tile;
			// The text receives half the package amount and the full amount. For example, an
			// Amount of 1000 passes "500" and "1000".
			DetailText = Localization.Get("popuptext_no_brainer_package1",
				(tile.GoldPackage.Amount / 2).ToString(), tile.GoldPackage.Amount.ToString());

			base.Open();

			if (buttonBar[0] != null)
			{
				buttonBar[0].AutoScaleChildren = false;
				rootScene.SetupButton(buttonBar[0], ActionButtonState.Close, 0, false);
				buttonBar[0].ButtonLabel.Text = Localization.Get("button_no_thanks");
				buttonBar[0].Released += OnNoThanks;
			}
			if (buttonBar[1] != null)
			{
				buttonBar[1].Visible = false;
			}

			if (buttonBar[2] != null)
			{
				buttonBar[2].Visible = false;
			}

			if (buttonBar[3] != null)
			{
				rootScene.SetupButton(buttonBar[3], ActionButtonState.Gold, 0, true);
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_get_gold");
				buttonBar[3].Released += OnBuy;
			}
		}

		public override void Close()
		{
			// The handlers are detached after the base close has run.
			base.Close();

			if (buttonBar[0] != null)
			{
				buttonBar[0].Released -= OnNoThanks;
			}
			if (buttonBar[3] != null)
			{
				buttonBar[3].Released -= OnBuy;
			}
		}

		private void OnBuy(BaseControl sender)
		{
			GoldPacksPage subPage = rootScene.GetUIInstance<GoldPacksPage>();
			// The purchase goes through the gold packs page using the tile built in Open. The
			// popup then closes and the gold tab opens on that page.
			subPage.Buy(LeftCard as GoldTile);

			rootScene.ClosePopupScene();
			rootScene.SwitchTab(typeof (GoldPage), typeof (GoldPacksPage));
		}

		private void OnNoThanks(BaseControl sender)
		{
			rootScene.ClosePopupScene();
			rootScene.SwitchTab(typeof (SarielsShopPage));
		}
	}
}
