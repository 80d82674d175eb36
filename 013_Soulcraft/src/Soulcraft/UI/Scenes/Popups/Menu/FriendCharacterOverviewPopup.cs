/*
 * Lists the current friend characters as tiles in a card panel and lets the user invite the
 * selected character to a clan. Open sets the texts, rebuilds the tiles and configures the action
 * button, and every change of active tile configures the button again. Inviting copies the
 * character into a ClanMember, hands it to the clan commands and swaps this popup for a SyncPopup.
 * That SyncPopup's close delegate reopens this popup.
 */
using Delta;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Scenes;

using Soulcraft.Social.ClanSystem;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [HideFromEditor()]
    [UICache()]
    public class FriendCharacterOverviewPopup : BaseCardPanelPopup
    {
        public FriendCharacterOverviewPopup() : this(false) {}
        public FriendCharacterOverviewPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Close) {}
        public FriendCharacterOverviewPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags) { }

        #region Open Popup

        public override void Open()
        {
            base.Open();

            HeaderText = Localization.Get("button_overview");
            instructionLabel.Text = Localization.Get("popuptext_friend_overview");
            instructionLabel.Visible = true;

            SetupTiles();
            SetupButtons();
        }

        private void SetupTiles()
        {
            BaseTile lastSelectedTile = null;

            // Existing tiles are taken out of cardPanel into the cache before refilling, so each
            // Open rebuilds the panel from the friend list and Get can reuse earlier tiles.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            foreach (Soulcraft.Social.LadderSystem.LadderPlayer character in rootScene.FriendsContainer.CurrentFriendCharacters)
            {
                CharacterOverviewTile characterOverviewTile = tileCache.Get<CharacterOverviewTile>();

                characterOverviewTile.DisplayCharacter = character;
                characterOverviewTile.Refresh();
                
                cardPanel.AddContent(characterOverviewTile);

                // The tile whose character has CharacterId 0 becomes active. If several match, the
                // last one added wins, and if none match, no tile is activated here.
                if (character.CharacterId == 0)
                    lastSelectedTile = characterOverviewTile;
            }

            if (lastSelectedTile != null)
                SetActiveTile(lastSelectedTile);
        }

        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            SetupButtons();
        }

        private void SetupButtons()
        {
            // Button 0 stays hidden unless the active tile is a CharacterOverviewTile.
            buttonBar[0].Visible = false;
            CharacterOverviewTile characterOverviewTile = activeTile as CharacterOverviewTile;
            if (characterOverviewTile != null)
            {
                // SetupButtons runs on every Open and every active-tile change, so old handlers
                // are removed first to stop InviteToClan from being attached several times.
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Select, (SecureLong)0, false);
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_clan_invite");
                buttonBar[0].Released += InviteToClan;
            }

        }
        #endregion

        private void InviteToClan(BaseControl sender)
        {  
            CharacterOverviewTile characterOverviewTile = activeTile as CharacterOverviewTile;
            if (characterOverviewTile != null)
            {

                // The invite is a new ClanMember filled field by field from the LadderPlayer shown
                // on the active tile.
                ClanMember member = new ClanMember();
                member.UserId = characterOverviewTile.DisplayCharacter.UserId;
                member.CharacterId = characterOverviewTile.DisplayCharacter.CharacterId;
                member.Shape = characterOverviewTile.DisplayCharacter.Shape;
                member.PlayerLevel = characterOverviewTile.DisplayCharacter.PlayerLevel;
                member.DefenseLevel = characterOverviewTile.DisplayCharacter.DefenseLevel;
                member.PlayerName = characterOverviewTile.DisplayCharacter.PlayerName;
                member.PictureData = characterOverviewTile.DisplayCharacter.PictureData;

                // The invite is passed by assigning the member to InvitePlayer, not by calling a
                // method.
                rootScene.ClanContainer.Commands.InvitePlayer = member;

                SyncPopup syncPopup = rootScene.GetUIInstance<SyncPopup>();
                // The SyncPopup instance comes from GetUIInstance, so delegates left on it by
                // another caller are cleared first.
                syncPopup.FailedSyncDelegate = null;
                syncPopup.SuccessSyncDelegate = null;
                syncPopup.CloseDelegate = (BasePopupScene popupScene) =>
                {
                    // The delegate unhooks itself first, so later closes of the same SyncPopup do
                    // not reopen this popup.
                    syncPopup.CloseDelegate = null;
                    //make sure this popup is open
                    if (rootScene.IsAnyPopupOpen())
                        rootScene.ClosePopupScene();
                    rootScene.OpenPopupScene(this);
                };

                // Whatever popup is open is closed before the SyncPopup is shown, so only one
                // popup is open at a time.
                if (rootScene.IsAnyPopupOpen())
                    rootScene.ClosePopupScene();
                rootScene.OpenPopupScene(syncPopup);
            }
        }
    }
}
