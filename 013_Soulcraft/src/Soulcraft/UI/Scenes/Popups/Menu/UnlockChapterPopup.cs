/*
 * Offers to unlock a campaign chapter. Setting UnlockChapterId also looks up that chapter's unlock
 * cost for the player's race. Open logs an interstitial event, sums the gold rewards of the
 * chapter's levels into the benefits text, picks the chapter artwork, and leaves button 3 as the
 * only action. Pressing button 3 records the unlock, marks the data for saving, closes the popup
 * and then plays TileToPlay if it is set.
 */
using Delta.UserInterface;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Campaign;
using Soulcraft.Entities.Units.Player;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using System.Collections.Generic;
using Soulcraft.UI.Tiles;
using Delta.Utilities.Tracker;
using Delta.UserInterface.I18n;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache(CacheInstance = false)]
	public class UnlockChapterPopup : BaseDetailPopup
	{
		int unlockChapterId;

		Panel imagePanel;

		Label benefitsLabel;
		Label requirementsLabel;

		SecureLong unlockPrice;

		public int UnlockChapterId
		{
			get { return unlockChapterId; }
			// Needs rootScene.Player to be present, because the cost depends on its race.
			set
			{
				unlockChapterId = value;
				unlockPrice = CampaignManager.Instance.GetChapterUnlockCost(unlockChapterId, rootScene.Player.Race);
			}
		}

		public PlayTile TileToPlay
		{
			get;
			set;
		}

		Label adFreeLabel;

		public UnlockChapterPopup() : this(false)
		{
		}

		public UnlockChapterPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Back | ButtonFlags.Center)
		{
			contentName = "GoldMemberPopup";
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			imagePanel = GetChild<Panel>("AngelIcon", true);

			benefitsLabel = GetChild<Label>("BenefitsLabel", true);
			requirementsLabel = GetChild<Label>("RequirementsLabel", true);
			adFreeLabel = GetChild<Label>("AdFreeLabel", true);

			if (adFreeLabel != null)
			{
				adFreeLabel.Visible = false;
			}
		}

		public override void Open()
		{
            // The event is tracked before the base Open runs.
            Tracker.Instance.TrackEvent((int)Soulcraft.Tracking.TrackingEventType.InterstitialOpened, Player.Level, 0, (int)Soulcraft.Engine.InterstitialTypes.UnlockChapter, UnlockChapterId, "");

			base.Open();

			SecureLong levelGoldReward = new SecureLong(0);
			// Adds up only the gold-type rewards. For example, levels paying 100, 50 and 200 gold
			// show 350 in the benefits text.
			List<CampaignLevel> levels = CampaignManager.Instance.GetChapterLevels(1, UnlockChapterId);
			foreach (var campaignLevel in levels)
			{
				var rewards = campaignLevel.LevelReward;
				foreach (var reward in rewards)
				{
					if (reward.RewardType == CampaignLevelRewardType.Gold)
					{
						levelGoldReward += reward.GetReward<SecureLong>();
					}
				}
			}

			HeaderText = Localization.Get("popuphead_unlock_chapter", UnlockChapterId.ToString());

			// Each chapter has its own localized benefits key, and the gold sum is its argument.
			benefitsLabel.Text = Localization.Get("popuptext_unlock_chapter_id_" + UnlockChapterId.ToString(), new [] { levelGoldReward.GetValue().ToString() });
			
			int heartsCost = rootScene.Player.GetHeartsMaximum() + 1;
			if (heartsCost > BasePlayer.MaxHearts)
			{
				heartsCost = BasePlayer.MaxHearts;
			}

			requirementsLabel.Text = Localization.Get("popuptext_unlock_chapter_gold");

			// Chapters other than 2, 3 and 4 keep whatever material the panel already has.
			switch (UnlockChapterId)
			{
				case 2:
					{
						imagePanel.DefaultMaterial.Name = "ChapterSellSecond";
					}
					break;
				case 3:
					{
						imagePanel.DefaultMaterial.Name = "ChapterSellThird";
					}
					break;
				case 4:
					{
						imagePanel.DefaultMaterial.Name = "ChapterSellFourth";
					}
					break;
			}
			
			if (buttonBar[0] != null)
			{
				buttonBar[0].Visible = false;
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
				// Chapters up to 3, or any chapter for a premium account, show Play; the others
				// show the Goldmember state.
				if (UnlockChapterId <= 3 || rootScene.AccountData.Premium)
				{					
					rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, 0L, false);
				}
				else
				{
					// info, button should open iap popup
					rootScene.SetupButton(buttonBar[3], ActionButtonState.Goldmember, 0L, false);
				}
				
				// Clears earlier handlers so pressing the button runs only OnUnlock, whichever
				// state it shows.
				buttonBar[3].RemoveAllEventHandlers();
				buttonBar[3].Released += OnUnlock;
			}
		}

		void OnUnlock(BaseControl sender)
		{
			UnlockChapter();
		}

		void UnlockChapter()
		{
			// Chapter is unlocked and saving requested before the popup closes; TileToPlay is
			// started only afterwards.
			rootScene.Player.AddUnlockedChapter(1, UnlockChapterId);
			rootScene.SaveAccountData = true;

            rootScene.ClosePopupScene();

			if (TileToPlay != null)
			{
				TileToPlay.Play();
			}
		}
	}
}
