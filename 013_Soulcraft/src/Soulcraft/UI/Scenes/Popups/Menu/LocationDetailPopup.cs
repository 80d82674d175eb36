/*
 * Shows the detail popup for a location, quest or challenge card and rewires its button bar from
 * the card's state every time it opens. Locked or promotional locations get a back button and,
 * when locked, a gold unlock button priced by the level gap. Other cards get back plus either
 * play, a gold membership offer, or no right button at all. The play and purchase handlers act on
 * LeftCard and then close the popup or go back.
 */
using System;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Scenes;
using Soulcraft.Campaign;
using Soulcraft.Campaign.Challenges;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Level;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;
using Soulcraft.UI.Scenes.Tiles;
namespace Soulcraft.UI.Scenes.Popups.Menu
{

	[UICache]
	public class LocationDetailPopup : BaseDetailPopup
	{
		private bool isLevelLocked;

		/// <summary>
		/// Set by the caller before Open; true selects the unlock layout and makes the gold button
		/// visible.
		/// </summary>
		public bool IsLocationLocked { get; set; }

		public LocationDetailPopup()
			: this(false)
		{
		}

		public LocationDetailPopup(bool constructFromContent)
			: base(constructFromContent, BaseDetailPopup.ButtonFlags.Right)
		{
			this.contentName = "QuestDetails";
		}

		public override void Open()
		{
			base.Open();
			// Open wires Released handlers anew on every call, so the old ones are removed first
			// to keep them from stacking.
			if (this.buttonBar[0] != null)
			{
				this.buttonBar[0].RemoveAllEventHandlers();
			}
			if (this.buttonBar[1] != null)
			{
				this.buttonBar[1].RemoveAllEventHandlers();
			}
			if (this.buttonBar[3] != null)
			{
				this.buttonBar[3].RemoveAllEventHandlers();
			}
			if (this.IsLocationLocked || (this.LeftCard is LocationTile && (this.LeftCard as LocationTile).IsPromotional))
			{
				MetaLocation metaLocation = null;
				if (this.LeftCard != null)
				{
					metaLocation = MetaLevelData.Get((this.LeftCard as PlayTile).LocationId);
				}
				if (this.buttonBar[3] != null)
				{
					this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back, 0L, true);
					this.buttonBar[3].Released += this.OnBack;
				}
				if (this.buttonBar[0] != null)
				{
					if (metaLocation != null)
					{
						// Price is the base gold price times the levels still missing, never below
						// the base price; e.g. base 100, unlock level 10 and player level 7 give
						// 300, while player level 12 gives -200, raised to 100.
						SecureLong scaledPrice = metaLocation.GetGoldPrice() * (metaLocation.CustomUnlockLevel - this.rootScene.Player.Level);
						if (scaledPrice < metaLocation.GetGoldPrice())
						{
							scaledPrice = metaLocation.GetGoldPrice();
						}
						// Promotional locations that are not locked show the base price, but the
						// gold button stays hidden for them.
						SecureLong shownPrice = (this.IsLocationLocked ? scaledPrice : metaLocation.GetGoldPrice());
						this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, shownPrice, true);
						this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_unlock_amount", new string[] { shownPrice.GetValue().ToString() });
					}
					else
					{
						Log.Warning("No valid location found!", true);
					}
					this.buttonBar[0].Released += this.OnBuyLocationForGold;
					this.buttonBar[0].Visible = this.IsLocationLocked;
				}
				if (this.buttonBar[1] != null)
				{
					this.buttonBar[1].Visible = false;
					return;
				}
			}
			else
			{
				// flag tells whether the card may be played; the type checks run in order, so a
				// card matching several tile types takes the last matching check's answer.
				bool flag = false;
				QuestTile questTile = this.LeftCard as QuestTile;
				if (questTile != null)
				{
					flag = questTile.AllowPlay || this.rootScene.AccountData.Premium;
				}
				LocationTile locationTile = this.LeftCard as LocationTile;
				if (locationTile != null)
				{
					flag = !locationTile.IsLocationLocked && !locationTile.IsLevelLocked;
				}
				ChallengeQuestTile challengeQuestTile = this.LeftCard as ChallengeQuestTile;
				if (challengeQuestTile != null)
				{
					flag = challengeQuestTile.State == ChallengeQuestState.Initial || challengeQuestTile.State == ChallengeQuestState.Won;
				}
				if (this.buttonBar[0] != null)
				{
					this.buttonBar[0].Released += this.OnBack;
					this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Back, 0L, true);
				}
				if (this.buttonBar[1] != null)
				{
					this.buttonBar[1].Visible = false;
				}
				if (this.buttonBar[3] != null)
				{
					// Playable cards get a play button; others get the gold membership offer,
					// except challenge cards, whose right button is hidden.
					if (flag)
					{
						this.buttonBar[3].Released += this.OnPlayLocation;
						this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Play, 0L, true);
						return;
					}
					if (challengeQuestTile == null)
					{
						this.buttonBar[3].Released += this.OnBecomeGoldmember;
						this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Goldmember, 0L, false);
						return;
					}
					this.buttonBar[3].Visible = false;
					return;
				}
				else
				{
					this.buttonBar[3].Released += this.OnPlayLocation;
					this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Play, 0L, true);
				}
			}
		}

		public override void Close()
		{
			base.Close();
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();
			// Rechecked on every update, so play stays disabled while the location's level is
			// locked.
			if (this.LeftCard != null && this.LeftCard is LocationTile && this.buttonBar[3] != null)
			{
				this.buttonBar[3].Enable = !(this.LeftCard as LocationTile).IsLevelLocked;
			}
		}

		private void OnPlayLocation(BaseElement sender)
		{
			this.rootScene.ClosePopupScene();
			if (this.LeftCard != null)
			{
				PlayTile playTile = (PlayTile)this.LeftCard;
				// On a custom play page the tile's index, difficulty and level id are stored
				// before the tile is played.
				if (this.OwnerPage is PlayCustomPage)
				{
					(this.OwnerPage as PlayCustomPage).LastPlayedTileIndex = playTile.Index;
					(this.OwnerPage as PlayCustomPage).LastSelectedDifficultLevel = playTile.DifficultyLevel;
					(this.OwnerPage as PlayCustomPage).LastSelectedLevelId = playTile.LevelId;
				}
				playTile.Play();
			}
		}

		private void OnBuyLocationForGold(BaseElement sender)
		{
			if (this.LeftCard != null)
			{
				(this.LeftCard as LocationTile).BuyLocationForGold();
			}
			this.OnBack(sender as BaseControl);
		}

		private void OnBuyLocationForSoul(BaseElement sender)
		{
			if (this.LeftCard != null)
			{
				(this.LeftCard as LocationTile).BuyLocationForSoul();
			}
			this.OnBack(sender as BaseControl);
		}

		private void OnBecomeGoldmember(BaseElement sender)
		{
			this.rootScene.ClosePopupScene();
			// Leads to the gold packs page in the gold tab.
			this.rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
		}
	}
}
