/*
 * Lists every character of the account as a tile and makes the tile of the character being played
 * the active one. The active tile decides the two action buttons: Rename and Reset for the played
 * character, Select and Delete for any other. The click handlers repeat that same test to choose
 * their action. Selecting switches the player and saves the choice, while the reset and delete
 * popups rebuild the list when they close.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages;

using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;

/// <summary>
/// The characters of the account. The one being played can be renamed or reset; another one can
/// be chosen to play or be deleted.
/// </summary>
[HideFromEditor]
[UICache]
public class MainCharacterPage : BaseSubPage
{
	public MainCharacterPage() : this(false) { }

	public MainCharacterPage(bool constructFromContent) : base(constructFromContent)
	{
		this.contentName = "CardPanel";
		this.TitleIdentifier = "tab_main2";

		// Registers the page with HookManager under MainPage_Character when it is built.
		HookManager.RegisterElement(UIElementIdentifier.MainPage_Character, this);
	}

	public override void Open()
	{
		base.Open();
		this.UpdatePageContent();
	}

	public override void UpdatePageContent()
	{
		base.UpdatePageContent();

		TileCache<BaseTile> tcache = new TileCache<BaseTile>();
		tcache.MoveFromScrollablePanel(this.cardPanel);

		CharacterTile playerTile = null;
		foreach (BasePlayer character in this.rootScene.AccountData.CharacterList)
		{
			CharacterTile tile = tcache.Get<CharacterTile>();
			tile.Character = character;
			tile.IsProfileTile = true;
			tile.Refresh();
			this.cardPanel.AddContent(tile);
			// Reference equality picks the played character's tile. If the player is not in the
			// list, no tile is made active.
			if (character == this.rootScene.Player)
			{
				playerTile = tile;
			}
		}

		if (playerTile != null)
		{
			this.SetActiveTile(playerTile);
		}
	}

	protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
	{
		base.ActiveTileChanged(active, wasActive, changedOnAdding);

		this.buttonBar[0].Visible = false;
		this.buttonBar[1].Visible = false;

		CharacterTile tile = this.activeTile as CharacterTile;
		if (tile != null && tile.Character != null)
		{
			if (tile.Character == this.rootScene.Player)
			{
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Rename, 0L, false);
				this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Reset, 0L, false);
			}
			else
			{
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Select, 0L, false);
				this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Delete, 0L, false);
			}
		}
	}

	protected override void Button1Clicked(BaseControl sender)
	{
		base.Button1Clicked(sender);

		CharacterTile tile = this.activeTile as CharacterTile;
		// Without an active character tile the button does nothing.
		if (tile == null || tile.Character == null)
		{
			return;
		}

		if (tile.Character == this.rootScene.Player)
		{
			CreateCharacterPopup popup = this.rootScene.GetUIInstance<CreateCharacterPopup>();
			// The popup gets its own cloned card showing the same character, not the tile that
			// sits in the panel.
			CharacterTile card = this.rootScene.GetClonedTile<CharacterTile>();
			card.Character = tile.Character;
			popup.LeftCard = card;
			popup.IsTutorialNaming = false;
			this.rootScene.OpenPopupScene(popup);
		}
		else
		{
			// The stored id is the character's index in CharacterList, for example 2 for the third
			// character. SaveAccountData marks the change for saving. Rebuilding the page then
			// makes the new player's tile active with Rename and Reset.
			this.rootScene.AccountData.LastPlayedCharakterId = this.rootScene.AccountData.CharacterList.IndexOf(tile.Character);
			this.rootScene.Player = tile.Character;
			this.rootScene.SaveAccountData = true;
			this.UpdatePageContent();
		}
	}

	protected override void Button2Clicked(BaseControl sender)
	{
		base.Button2Clicked(sender);

		CharacterTile tile = this.activeTile as CharacterTile;
		if (tile == null || tile.Character == null)
		{
			return;
		}

		// The cast gives both branches the common WarningPopup type. Reset is offered for the
		// played character and delete for any other.
		WarningPopup popup = tile.Character == this.rootScene.Player ?
			(WarningPopup)this.rootScene.GetUIInstance<ResetWarningPopup>() :
			this.rootScene.GetUIInstance<DeleteWarningPopup>();
		popup.Character = tile.Character;
		// Rebuilding when the popup closes lets the list reflect a reset or deleted character.
		popup.CloseDelegate = delegate { this.UpdatePageContent(); };
		this.rootScene.OpenPopupScene(popup);
	}

	protected override void Button4Clicked(BaseControl sender)
	{
		base.Button4Clicked(sender);
		this.rootScene.SwitchTab(typeof(PlayPage));
	}
}
