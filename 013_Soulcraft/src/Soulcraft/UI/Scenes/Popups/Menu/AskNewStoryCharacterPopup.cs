/*
 * Asks whether to start a new story character, showing the current player as a profile tile. Open
 * sets up the tile before the base open, then sets the texts and wires the buttons. The create
 * choice adds a default angel character, makes it the current and last-played character, marks the
 * account for saving, and goes to the play page.
 */
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Player;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class AskNewStoryCharacterPopup : BaseDetailPopup
	{
	
		public AskNewStoryCharacterPopup() : this(false) { }
		public AskNewStoryCharacterPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.No | ButtonFlags.Yes)
		{
			contentName = "BuyGoldPack";

			CloseOnDoubleClick = false;
		}

		
		public override void Open()
		{
			// The tile is cloned only the first time and is reused on later opens.
			if (LeftCard == null)
			{
				LeftCard = rootScene.GetClonedTile<CharacterTile>();
			}

			CharacterTile card = LeftCard as CharacterTile;
			if (card != null)
			{
				card.Character = rootScene.Player;
				card.IsProfileTile = true;
				card.Refresh();
			}

			base.Open();
			
			HeaderText = Localization.Get("popuphead_character_newcampaign");
			DetailText = Localization.Get("popuptext_character_newcampaign");

			if (buttonBar[3] != null)
			{
				// Clearing the existing handlers first stops repeated opens from attaching the
				// create handler more than once.
				buttonBar[3].RemoveAllEventHandlers();
				buttonBar[3].Released += HandleCreateNewCharacter;
				rootScene.SetupButton(buttonBar[3], ActionButtonState.Create, 0, false);
			}

			if (buttonBar[0] != null)
			{
				 buttonBar[0].Released += OnBack;
				 rootScene.SetupButton(buttonBar[0], ActionButtonState.Back, 0, false);
				 buttonBar[0].ButtonLabel.Text = Localization.Get("button_no_thanks");
			}
		}
	
		void HandleCreateNewCharacter(BaseControl sender)
		{
			AccountData account = rootScene.AccountData;
			BasePlayer player = Angel.DefaultAngel;
			account.CharacterList.Add(player);
			// After Add, the new character is the last entry. For example, 2 existing characters
			// give it index 2.
			account.LastPlayedCharakterId = account.CharacterList.Count - 1;
			rootScene.Player = player;
			rootScene.SaveAccountData = true;
			OnBack(sender);
			rootScene.SwitchTab(typeof (PlayPage), true);
		}
	}
}
