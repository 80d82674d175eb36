/*
 * Shows the local and the server copy of the account side by side and lets the user keep one of
 * them. AssignReferences finds the child controls by name and fills the fixed labels with
 * localized text. Open then puts the two caller-supplied character tiles into their panels, writes
 * the timestamps and gold amounts taken from rootScene, and hooks the two choice buttons. Close
 * empties the card panels before the base close. Either choice closes this popup and opens a
 * SyncPopup with ForceLocalAccountData set; the server choice first copies the server data over
 * the local data.
 */
using System.Globalization;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class AccountComparePopup : BasePopupScene
	{
		/// <summary>
		/// Set by the caller before Open. Each tile is shown only when both it and its panel exist.
		/// </summary>
		public CharacterTile LeftCard;
		public CharacterTile RightCard;

		private Panel leftCardPanel;
		private Panel rightCardPanel;
		private Label headlineLabel;
		private Label leftDateValueLabel;
		private Label rightDateValueLabel;
		private Label dateLabel;
		private Label leftGoldValueLabel;
		private Label rightGoldValueLabel;

		private Label goldLabel;
		private Label localLabel;
		private Label serverLabel;
		private Label usernameLabel;

		public AccountComparePopup() : this(false)
		{
		}

		public AccountComparePopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.No | ButtonFlags.Yes)
		{
			contentName = "AccountComparePopup";
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			// Any lookup may return null when the content lacks that child, so every later use of
			// these fields is null-checked.
			leftCardPanel = GetChild<Panel>("CardLeft", true);
			rightCardPanel = GetChild<Panel>("CardRight", true);

			headlineLabel = GetChild<Label>("Headline", true);
			if (headlineLabel != null)
			{
				headlineLabel.Text = Localization.Get("popuphead_sync");
			}

			localLabel = GetChild<Label>("LocalPannel", true);
			if (localLabel != null)
			{
				localLabel.Text = Localization.Get("popuptext_sync_local");
			}

			serverLabel = GetChild<Label>("ServerPannel", true);
			if (serverLabel != null)
			{
				serverLabel.Text = Localization.Get("popuptext_sync_server");
			}

			usernameLabel = GetChild<Label>("HeadlineItemCompare", true);

			leftDateValueLabel = GetChild<Label>("DateValueLeft", true);
			rightDateValueLabel = GetChild<Label>("DateValueRight", true);
			dateLabel = GetChild<Label>("DateLabel", true);
			if (dateLabel != null)
			{
				dateLabel.Text = Localization.Get("popuptext_sync_timestamp");
			}

			leftGoldValueLabel = GetChild<Label>("GoldValueLeft", true);
			rightGoldValueLabel = GetChild<Label>("GoldValueRight", true);
			goldLabel = GetChild<Label>("GoldLabel", true);
			if (goldLabel != null)
			{
				goldLabel.Text = Localization.Get("popuptext_sync_gold");
			}

			// Slot 0 is the local choice and slot 3 is the server choice, matching the handlers
			// hooked in Open.
			if (buttonBar[0] != null)
			{
				buttonBar[0].ButtonLabel.Text = Localization.Get("button_pick_local");
			}

			if (buttonBar[3] != null)
			{
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_pick_server");
			}
		}

		public override void Open()
		{
			base.Open();

			// The tile is refreshed before it is added to the panel. Input is turned off on both
			// the panel and the tile, so the cards are display only.
			if (leftCardPanel != null && LeftCard != null)
			{
				LeftCard.Refresh();
				leftCardPanel.Add(LeftCard);
				leftCardPanel.HandleInput = false;
				LeftCard.HandleInput = false;
			}

			if (rightCardPanel != null && RightCard != null)
			{
				RightCard.Refresh();
				rightCardPanel.Add(RightCard);
				rightCardPanel.HandleInput = false;
				RightCard.HandleInput = false;
			}

			SetAccountValues();

			if (buttonBar[0] != null)
			{
				buttonBar[0].Released += OnTakeLocalPressed;
			}
			if (buttonBar[3] != null)
			{
				buttonBar[3].Released += OnTakeServerPressed;
			}
		}

		public override void Close()
		{
			// Detaching the tiles here lets a later Open add them to the panels again.
			if (leftCardPanel != null)
			{
				leftCardPanel.RemoveAll();
			}
			if (rightCardPanel != null)
			{
				rightCardPanel.RemoveAll();
			}

			base.Close();
		}


		private void SetAccountValues()
		{
			// If either account is missing, nothing is written and the labels keep their previous
			// text.
			if (rootScene != null && rootScene.AccountData != null && rootScene.ServerAccountData != null)
			{
				if (usernameLabel != null)
				{
					usernameLabel.Text = rootScene.AccountData.Username;
				}

				// The comparison is strict, so equal timestamps count as the server being newer,
				// which colors the left date red and the right date green.
				bool localIsNew = rootScene.AccountData.SyncTimeStamp > rootScene.ServerAccountData.SyncTimeStamp;

				if (leftDateValueLabel != null)
				{
					// The invariant culture gives the same timestamp format on every device
					// culture.
					leftDateValueLabel.Text = rootScene.AccountData.SyncTimeStamp.ToString(CultureInfo.InvariantCulture.DateTimeFormat);
					if (localIsNew)
					{
						leftDateValueLabel.FontColor = Color.Green;
					}
					else
					{
						leftDateValueLabel.FontColor = Color.Red;
					}
				}
				if (leftGoldValueLabel != null)
				{
					leftGoldValueLabel.Text = rootScene.AccountData.Gold.ToString();
					// Only the dates are colored to show which side is newer; gold is always
					// white.
					leftGoldValueLabel.FontColor = Color.White;
				}

				if (rightDateValueLabel != null)
				{
					rightDateValueLabel.Text = rootScene.ServerAccountData.SyncTimeStamp.ToString(CultureInfo.InvariantCulture.DateTimeFormat);
					if (localIsNew)
					{
						rightDateValueLabel.FontColor = Color.Red;
					}
					else
					{
						rightDateValueLabel.FontColor = Color.Green;
					}
				}
				if (rightGoldValueLabel != null)
				{
					rightGoldValueLabel.Text = rootScene.ServerAccountData.Gold.ToString();
					rightGoldValueLabel.FontColor = Color.White;
				}
			}
		}

		private void OnTakeLocalPressed(BaseControl sender)
		{
			if (rootScene != null && rootScene.AccountData != null)
			{
				// The sync runs only when local data exists, but the popup is closed and the
				// SyncPopup opened either way.
				rootScene.SyncAccountData(false, true);
			}

			rootScene.ClosePopupScene();

			SyncPopup popup = rootScene.GetUIInstance<SyncPopup>();
			popup.ForceLocalAccountData = true;
			rootScene.OpenPopupScene(popup);
		}

		private void OnTakeServerPressed(BaseControl sender)
		{
			if (rootScene != null && rootScene.AccountData != null && rootScene.ServerAccountData != null)
			{
				// The server data becomes the active account data, and the current player is taken
				// from it below.
				rootScene.AccountData = rootScene.ServerAccountData;

				// The last-played index is clamped to the last character. For example, index 5
				// with 3 characters gives index 2.
				int charId = rootScene.AccountData.LastPlayedCharakterId;
				if (charId >= rootScene.AccountData.CharacterList.Count)
				{
					charId = rootScene.AccountData.CharacterList.Count - 1;
				}
				rootScene.Player = rootScene.AccountData.CharacterList[charId];
				rootScene.SaveAccountData = true;
			}

			rootScene.ClosePopupScene();

			SyncPopup popup = rootScene.GetUIInstance<SyncPopup>();
			popup.ForceLocalAccountData = true;
			rootScene.OpenPopupScene(popup);

			// This is attached after the popup opens and runs when that sync succeeds. If a daily
			// reward can be claimed, the sync popup is replaced by the claim popup, and closing
			// that popup triggers a notification check.
			popup.SuccessSyncDelegate = () =>
			{
				if (rootScene.IsAnyRewardClaimable())
				{
					rootScene.ClosePopupScene();

					DailyClaimPopup scene = rootScene.GetUIInstance<DailyClaimPopup>();
					if (scene != null)
					{
						scene.CloseDelegate = (BasePopupScene a) =>
						{
							Program.RootScene.HookManager.CheckForNotifications();
						};
						rootScene.OpenPopupScene(scene);
					}
				}

				// The delegate clears itself, so later syncs through the same popup do not repeat
				// this step.
				popup.SuccessSyncDelegate = null;
			};
		}
	}
}
