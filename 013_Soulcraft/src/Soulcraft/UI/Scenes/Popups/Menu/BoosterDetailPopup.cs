/*
 * Shows the details of a booster, which the caller assigns to Booster before Open. Slot 0 becomes
 * a buy button showing the booster's gold price, and it is enabled only while the booster is
 * inactive. The header and detail text depend on whether the booster is a WinBooster or a
 * TimeBooster. Buying goes through LeftCard as a BoosterTile, closes the popup and refreshes the
 * active page.
 */
using Soulcraft.Booster;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.I18n;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class BoosterDetailPopup : BaseDetailPopup
	{
		public BaseBooster Booster;

		public BoosterDetailPopup() : this(false) { }
		public BoosterDetailPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.No | ButtonFlags.Yes)
		{
			contentName = "20WinsBoostActive";
		}


		public override void AssignReferences()
		{
			base.AssignReferences();

			if (buttonBar[3] != null)
			{
				// Slot 3 is set to the back state once, when references are assigned, rather than
				// on each Open.
				buttonBar[3].ActionState = ActionButtonState.Back;
			}
		}

		public override void Open()
		{
			base.Open();

			if (Booster != null)
			{
				// With no Booster set, none of the following runs, and the button and labels keep
				// their earlier state.
				rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, Booster.GoldPrice, true);

				// An active booster disables the button and detaches the buy handler.
				buttonBar[0].Enable = !Booster.IsActive;
				if (!Booster.IsActive)
					buttonBar[0].Released += OnBuyBooster;
				else
					buttonBar[0].Released -= OnBuyBooster;

				if (HeaderLabel != null)
				{
					// Boosters of any other type leave the header and detail text unchanged.
					if (Booster is WinBooster)
					{
						HeaderLabel.Text = Localization.Get("popuphead_booster_wins", Booster.MaxDuration.ToString());
					}
					else if (Booster is TimeBooster)
					{
						HeaderLabel.Text = Localization.Get("popuphead_booster_time", Booster.GetMaxDisplayValue());
					}
				}

				if (DetailLabel != null)
				{
					if (Booster is WinBooster)
					{
						DetailLabel.Text = Localization.Get("popuptext_booster_wins", Booster.MaxDuration.ToString());
					}
					else if (Booster is TimeBooster)
					{
						DetailLabel.Text = Localization.Get("popuptext_booster_time", Booster.GetMaxDisplayValue());
					}
				}
			}
		}

		private void OnBuyBooster(BaseControl sender)
		{
			// If LeftCard is not a BoosterTile, nothing is bought, but the popup still closes and
			// the page is still refreshed.
			BoosterTile card = LeftCard as BoosterTile;
			if (card != null)
			{
				card.BuyForGold();
			}

			OnBack(sender);

			rootScene.GetActivePage().UpdatePageContent();
		}
	}
}
