/*
 * Shows a clan's details as a scrollable row of tiles: an info tile, a chat teaser tile when the
 * shown clan is the player's own, and one tile per member. Open sets the header and rebuilds the
 * tiles. Each change of the active tile rebuilds the button bar, so the offered actions depend on
 * the selected tile's type, on whether the player's current character leads the clan, and on
 * whether the clan is the player's own. The handlers read the active tile when pressed and open
 * follow-up popups with this popup as their parent, closing any open popup first.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Soulcraft.Social.ClanSystem;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.UI.Tiles;

    [UICache]
    [HideFromEditor]
    public class ClanDetailsPopup : BaseCardPanelPopup
    {
        /// <summary>
        /// Clan being shown; SetupTiles and SetupButtons dereference it without a null check, so it
        /// must be assigned before Open.
        /// </summary>
        public Clan DisplayClan { get; set; }
        public ClanDetailsPopup()
            : this(false)
        {
        }

        /// <summary>
        /// By default only the first and fourth button slots are enabled.
        /// </summary>
        public ClanDetailsPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.Button1 | ButtonFlags.Button4)
        {
        }

        public ClanDetailsPopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
        }

        public override void Open()
        {
            // The base popup is opened first; the header and the tiles are set up afterwards.
            base.Open();

            this.HeaderText = Delta.UserInterface.I18n.Localization.Get("popuphead_clan_details");
            this.SetupTiles();
        }

        /// <summary>
        /// Setups the tiles and adds them to the scroll panel.
        /// </summary>
        private void SetupTiles()
        {
            // Holds the tile that becomes active once the panel is filled: the chat teaser for the
            // player's own clan, otherwise the info tile.
            BaseTile noteBookTile = null;
            // The card panel's current tiles are moved into this cache before anything is added,
            // and every tile added below is taken from the cache with Get.
            var tileScope = new TileCache<BaseTile>();
            tileScope.MoveFromScrollablePanel(this.cardPanel);

            // player info tile
            ClanInfoTile infoTile = tileScope.Get<ClanInfoTile>();
            infoTile.LayoutType = ClanTextTile.TileTextType.Undefined;
            infoTile.DisplayClan = this.DisplayClan;
            // The info tile's own details button is hidden here.
            infoTile.ShowDetailsButton = false;
            this.cardPanel.AddContent(infoTile);
            noteBookTile = infoTile;
            // Own-clan check by ClanId against the player's clan; only then is a chat teaser
            // added, and it replaces the info tile as the initial active tile.
            if (this.DisplayClan.ClanId == this.rootScene.ClanContainer.OwnClan.ClanId)
            {
                ClanTextTile chatTile = tileScope.Get<ClanTextTile>();
                chatTile.LayoutType = ClanTextTile.TileTextType.ChatTeaser;
                chatTile.DisplayClan = this.DisplayClan;
                // Refresh is called after the layout and clan are assigned, so the tile shows the
                // values set above.
                chatTile.Refresh();
                this.cardPanel.AddContent(chatTile);
                noteBookTile = chatTile;
            }

            // member tiles
            foreach (ClanMember member in this.DisplayClan.ClanMembers)
            {
                ClanMemberTile memberTile = tileScope.Get<ClanMemberTile>();
                memberTile.Member = member;
                // Leadership needs both the account UserId and the CharacterId to match; a member
                // with the leader's UserId but another CharacterId is not marked as leader.
                memberTile.IsClanLeader = this.DisplayClan.Leader.UserId == member.UserId && this.DisplayClan.Leader.CharacterId == member.CharacterId;
                memberTile.Refresh();
                this.cardPanel.AddContent(memberTile);
            }

            // set notebook
            if (noteBookTile != null)
            {
                // Selecting the initial tile here is what gives the button bar its first set of
                // actions, via ActiveTileChanged.
                this.SetActiveTile(noteBookTile);
            }
        }

        /// <summary>
        /// Each time the selection changes, the base handles it first and then the whole button bar
        /// is rebuilt for the new tile.
        /// </summary>
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);
            this.SetupButtons();
        }

        private void SetupButtons()
        {
            // Every rebuild starts by hiding the three action slots; the branches below set up
            // only the slots their tile type uses.
            this.buttonBar[0].Visible = false;
            this.buttonBar[1].Visible = false;
            this.buttonBar[2].Visible = false;

            // The chat case is tested first, so a tile that casts to ClanTextTile takes that
            // branch even if it would also cast to one of the other types.
            var chat = this.activeTile as ClanTextTile;
            var member = this.activeTile as ClanMemberTile;
            var info = this.activeTile as ClanInfoTile;

            if (chat != null)
            {
                // Only the ChatTeaser layout gets a chat button; other text layouts leave the
                // first slot hidden.
                if (chat.LayoutType == ClanTextTile.TileTextType.ChatTeaser)
                {
                    this.buttonBar[0].RemoveAllEventHandlers();
                    this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Read);
                    this.buttonBar[0].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get("button_chat");
                    this.buttonBar[0].Released += this.OnChat;
                }
            }
            else if (info != null)
            {
                // Editing is offered only when both the account's UserId and the current
                // character's PlayerId match the clan leader.
                if (this.DisplayClan.Leader.UserId == this.rootScene.AccountData.UserId && this.DisplayClan.Leader.CharacterId == this.rootScene.Player.PlayerId)
                {
                    this.buttonBar[0].RemoveAllEventHandlers();
                    this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Rename);
                    this.buttonBar[0].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get("button_edit");
                    this.buttonBar[0].Released += this.OnEdit;
                }
            }
            else if (member != null)
            {
                this.buttonBar[0].RemoveAllEventHandlers();
                this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Detail);
                this.buttonBar[0].Released += this.OnOpenMemberDetails;

                // friends stuff
                this.buttonBar[1].RemoveAllEventHandlers();
                // Befriend is set up only if the member's user is not already a friend; the slot's
                // old handlers are removed either way.
                if (!this.rootScene.FriendsContainer.IsFriendOfPlayer(member.Member.UserId))
                {
                    this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Befriend);
                    this.buttonBar[1].Released += this.OnAddFriend;
                }

                // kick
                if (this.MayKick(member.Member))
                {
                    this.buttonBar[2].RemoveAllEventHandlers();
                    this.rootScene.SetupButton(this.buttonBar[2], ActionButtonState.Delete);
                    this.buttonBar[2].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get("button_kick");
                    this.buttonBar[2].Released += this.OnKickMember;
                }
            }

            // In the player's own clan the second slot always becomes Leave Clan. This runs after
            // the tile branches, so it replaces the Befriend button set up for a member tile.
            if (this.rootScene.ClanContainer.OwnClan.ClanId == this.DisplayClan.ClanId)
            {
                this.buttonBar[1].RemoveAllEventHandlers();
                this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Unequip);
                this.buttonBar[1].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get("button_leave_clan");
                this.buttonBar[1].Released += this.OnLeaveClan;
            }
        }

        private void OnChat(BaseControl sender)
        {
            // A cloned text tile in ClanInfo layout is built to serve as the left card of the chat
            // board popup.
            ClanTextTile cardTile = this.rootScene.GetClonedTile<ClanTextTile>();
            cardTile.LayoutType = ClanTextTile.TileTextType.ClanInfo;
            cardTile.DisplayClan = this.DisplayClan;
            cardTile.Refresh();

            var popupScene = this.rootScene.GetUIInstance<ClanChatBoardPopup>();
            popupScene.DisplayClan = this.DisplayClan;
            popupScene.LeftCard = cardTile;
            popupScene.ParentPopup = this;

            // Only one popup scene is open at a time, so the current one, normally this popup, is
            // closed before the next is opened.
            if (this.rootScene.IsAnyPopupOpen())
            {
                this.rootScene.ClosePopupScene();
            }

            this.rootScene.OpenPopupScene(popupScene);
        }

        private void OnEdit(BaseControl sender)
        {
            // A cloned info tile showing this clan becomes the left card of the management popup.
            ClanInfoTile cardTile = this.rootScene.GetClonedTile<ClanInfoTile>();
            cardTile.DisplayClan = this.DisplayClan;
            cardTile.Refresh();

            var popupScene = this.rootScene.GetUIInstance<ClanManagementPopup>();
            popupScene.LeftCard = cardTile;
            popupScene.ParentPopup = this;

            if (this.rootScene.IsAnyPopupOpen())
            {
                this.rootScene.ClosePopupScene();
            }

            this.rootScene.OpenPopupScene(popupScene);
        }

        private void OnOpenMemberDetails(BaseControl sender)
        {
            // The member is read from the tile that is active when the button is pressed, not from
            // the tile the button was set up for.
            var member = this.activeTile as ClanMemberTile;
            if (member != null)
            {
                member.ParentPopup = this;
                member.OpenDetails(this);
            }
        }

        private void OnLeaveClan(BaseControl sender)
        {
            var leavePopup = this.rootScene.GetUIInstance<LeaveClanPopup>();
            leavePopup.DisplayClan = this.DisplayClan;
            leavePopup.ParentPopup = this;
            if (this.rootScene.IsAnyPopupOpen())
            {
                this.rootScene.ClosePopupScene();
            }
            this.rootScene.OpenPopupScene(leavePopup);
        }

        /// <summary>
        /// The player's character leads the clan and the member is not that character itself.
        /// </summary>
        private bool MayKick(ClanMember member)
        {
            // True only if the player's current character is the leader and the member is a
            // different character. Example: leader (UserId 5, CharacterId 2) kicking member (5, 3)
            // is allowed; kicking (5, 2) is not.
            return this.DisplayClan.Leader.UserId == this.rootScene.AccountData.UserId && this.DisplayClan.Leader.CharacterId == this.rootScene.Player.PlayerId && !(member.UserId == this.rootScene.AccountData.UserId && member.CharacterId == this.rootScene.Player.PlayerId);
        }

        private void OnKickMember(BaseControl sender)
        {
            var member = this.activeTile as ClanMemberTile;

            // The kick right is checked again when pressed, before the confirmation popup opens.
            if (member != null && this.MayKick(member.Member))
            {
                var popup = this.rootScene.GetUIInstance<ClanMemberKickPopup>();
                popup.ParentPopup = this;
                popup.Member = member.Member;
                if (this.rootScene.IsAnyPopupOpen())
                {
                    this.rootScene.ClosePopupScene();
                }

                this.rootScene.OpenPopupScene(popup);
            }
        }

        private void OnAddFriend(BaseControl sender)
        {
            var member = this.activeTile as ClanMemberTile;

            // No friend request is sent for a member who belongs to the player's own account.
            if (member != null && member.Member.UserId != this.rootScene.AccountData.UserId)
            {
                // Sends an AddFriend command with the member's user id.
                this.rootScene.FriendsContainer.GenericCommand(new Delta.Utilities.Helpers.Threading.CommandOne<FriendCommandType, long>(FriendCommandType.AddFriend, member.Member.UserId));
            }
        }
    }
}
