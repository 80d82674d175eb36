/*
 * Detail popup for a campaign level card: on opening it wires the left button to going back and
 * the right action button either to playing the level or, for a chapter the player has not
 * unlocked, to an unlock offer. Open stores the choice as the button's state, and
 * OnPlayCampaignLevel reads that state back when the button is released.
 */
using System.Xml.Serialization;
using Soulcraft.Campaign;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;
using Delta.InputSystem.Buttons;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Controls.Groups;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class CampaignPopup : BaseDetailPopup
	{
		Label hintLabel;

		public CampaignPopup() : this(false)
		{
		}

		public CampaignPopup(bool constructFromContent)
			: base(constructFromContent, ButtonFlags.Center | ButtonFlags.Right)
		{
			this.contentName = "StoryPopup";
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			this.hintLabel = this.GetChild<Label>("HintLabel", true);
			if (this.hintLabel != null)
			{
				this.hintLabel.FontSize = 26;
			}
		}

		public override void Open()
		{
			base.Open();

			var campaignTile = this.LeftCard as CampaignTile;
			// Handlers are cleared before adding, so reopening this cached popup does not attach
			// OnBack or OnPlayCampaignLevel a second time.
			if (this.buttonBar[0] != null)
			{
				this.buttonBar[0].RemoveAllEventHandlers();
				this.buttonBar[0].Released += this.OnBack;
			}

			if (this.buttonBar[3] != null)
			{
				this.buttonBar[3].RemoveAllEventHandlers();

				if (campaignTile != null)
				{
					// A chapter counts as unlocked when its id does not exceed the player's
					// UnlockedChapters. The unlock price is 100 per chapter after the first, so
					// chapter 3 costs (3 - 1) * 100 = 200.
					if (this.rootScene.Player.UnlockedChapters < campaignTile.CampaignLevel.ChapterId)
					{
						this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Goldmember, 0, false);

						var price = new SecureLong((campaignTile.CampaignLevel.ChapterId - 1) * 100);
						this.buttonBar[3].ButtonLabel.Text = Localization.Get("button_unlock_amount", price.GetValue().ToString());
					}
					else
					{
						this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Play, 0, true);
					}

					// The button is hidden for locked levels and for tutorial levels already
					// solved; every other state keeps it shown.
					this.buttonBar[3].Visible = campaignTile.CampaignLevel.State != CampaignLevelState.Locked &&
						(campaignTile.CampaignLevel.State != CampaignLevelState.Solved || campaignTile.CampaignLevel.Type != CampaignLevelType.Tutorial);
				}

				this.buttonBar[3].Released += this.OnPlayCampaignLevel;
			}
		}

		public override void Close()
		{
			base.Close();
		}

		void OnPlayCampaignLevel(BaseElement sender)
		{
			// The popup is closed first, then the button state set by SetupButton in Open decides
			// whether the level starts or the unlock popup opens for this chapter.
			this.rootScene.ClosePopupScene();

			if (sender is ActionButton button)
			{
				switch (button.ActionState)
				{
					case ActionButtonState.Play:
						if (this.LeftCard != null)
						{
							(this.LeftCard as CampaignTile).Play();
						}
						break;

					case ActionButtonState.Goldmember:
						var popup = this.rootScene.GetUIInstance<UnlockChapterPopup>();
						popup.UnlockChapterId = (this.LeftCard as CampaignTile).CampaignLevel.ChapterId;
						this.rootScene.OpenPopupScene(popup);
						break;
				}
			}
		}
	}
}
