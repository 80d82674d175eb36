/*
 * Shows one friend entry on the clan member layout: the name, the profile picture and a single
 * status line, with the defense, level and bottom parts hidden. Refresh picks the tint and status
 * text by whether the entry is the current account, an open invitation or an accepted friend.
 * Opening details first checks whether the friends list needs syncing. If it does, a sync popup
 * runs first and the friend details open only after that sync reports success. DisplayFriend must
 * be set before Refresh or opening details, since both read it directly.
 */
namespace Soulcraft.UI.Tiles
{
    using Delta;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Friends;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Helpers.Threading;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Popups.Menu;
    using Soulcraft.UI.Scenes.Tiles;
    
    [HideFromEditorAttribute()]
    [UICacheAttribute()]
    public class FriendTile : BaseTile
    {
        public Delta.Utilities.Friends.Friend DisplayFriend { get; set; }
        /// <summary>
        /// Chooses between the two status texts for accepted friends in Refresh.
        /// </summary>
        public bool HasNoDailySurvivalResult { get; set; }
        
        private Panel playerPicturePanel;
        private Panel infoBlockPanel;
        private Label defenseLabel;
        private Panel defenseIconPanel;
        private Label defenseLevelLabel;
        private Label playerLevelLabel;
        private Label levelDescriptionLabel;
        private Panel chiefSymbolPanel;
        private Label fameDescriptionLabel;
        private Label fameNumberLabel;
        private Panel fameIconPanel;
        private Panel bottomPanel;
        private Label additionalLabel;
        
        public FriendTile()
            : this(false)
        {
        }
        
        public FriendTile(bool constructFromContent)
            : base(constructFromContent)
        {
            // Reuses the ClanMemberTile content; Refresh hides the parts of it this card does not
            // fill.
            this.contentName = "ClanMemberTile";
            
        }
        
        public override void AssignReferences()
        {
            base.AssignReferences();
            playerPicturePanel = GetChild<Panel>("PlayerPicture", true);
            infoBlockPanel = GetChild<Panel>("InfoBlock", true);
            defenseLabel = GetChild<Label>("DefenseLabel", true);
            defenseIconPanel = GetChild<Panel>("DefenseIcon", true);
            defenseLevelLabel = GetChild<Label>("DefenseLevel", true);
            playerLevelLabel = GetChild<Label>("PlayerLevel", true);
            levelDescriptionLabel = GetChild<Label>("PlayerLevelLabel", true);
            chiefSymbolPanel = GetChild<Panel>("ChiefSymbol", true);
            fameDescriptionLabel = GetChild<Label>("FameLabel", true);
            fameNumberLabel = GetChild<Label>("FameNumber", true);
            fameIconPanel = GetChild<Panel>("FameIcon", true);
            bottomPanel = GetChild<Panel>("Bottom", true);
            additionalLabel = GetChild<Label>("AdditionalLabel", true);
        }
        
        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();
            // The popup is fetched once here and filled for each friend in OpenFriendDetails.
            detailsPopup = rootScene.GetUIInstance<Soulcraft.UI.Scenes.Popups.Menu.FriendDetailsPopup>();
        }
        
        public override void Refresh()
        {
            base.Refresh();
            // The title comes from the friend's name. On every refresh the status line is shown
            // and the defense, level and bottom parts are hidden.
            Title = DisplayFriend.Name;

            additionalLabel.Visible = true;
            defenseLabel.Visible = false;
            defenseIconPanel.Visible = false;
            defenseLevelLabel.Visible = false;
            levelDescriptionLabel.Visible = false;
            playerLevelLabel.Visible = false;
            bottomPanel.Visible = false;

            // The own-account check comes first, so the player's own entry shows the "yourself"
            // text whatever its friend state.
            if (DisplayFriend.UserId == rootScene.AccountData.UserId)
            {
                DefaultMaterial.BlendColor = TileColor_DarkBlue;
                additionalLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_friend_yourself");
            }
            else if (DisplayFriend.State == FriendState.InvitePending || DisplayFriend.State == FriendState.YouAreInvited)
            {
                // Both invitation states share the lavender tint and differ only in the status
                // text.
                DefaultMaterial.BlendColor = TileColor_Lavender;

                if (DisplayFriend.State == FriendState.InvitePending)
                {
                    additionalLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_invite_pending");
                }
                else if (DisplayFriend.State == FriendState.YouAreInvited)
                {
                    additionalLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_invite_waiting_for_answer");   
                }
            }
            else
            {
                // Accepted friends get the brown tint, and HasNoDailySurvivalResult picks the
                // text.
                DefaultMaterial.BlendColor = TileColor_Brown;

                if (HasNoDailySurvivalResult)
                {
                    additionalLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_friend_no_result");
                }
                else
                {
                    additionalLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_friend");
                }
            }
            
            // The picture changes only when the manager reports it available; otherwise the panel
            // keeps its current material.
            if (rootScene.ProfilePictureManager.ProfilePictureAvailable(DisplayFriend.PictureData))
            {
                playerPicturePanel.DefaultMaterial.Name = rootScene.ProfilePictureManager.GetPictureMaterialName(DisplayFriend.PictureData);
            }
        }
        
        protected override void OnOpenDetailsPopup(Delta.UserInterface.Base.BaseElement sender)
        {
            // When the friends container needs syncing, the sync popup is cleared and given a
            // single GetFriendsAndMessages command before it opens.
            if (rootScene.FriendsContainer.NeedSync)
            {
                FriendSyncPopup syncPopup = rootScene.GetUIInstance<FriendSyncPopup>();
                syncPopup.ClearCommands();
                syncPopup.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessages));
                // The success handler clears itself before closing the popup, so it runs once, and
                // then continues to the friend details.
                syncPopup.SuccessSyncDelegate = delegate ()
                {
                    syncPopup.SuccessSyncDelegate = null;
                    syncPopup.OnBack(syncPopup);
                    OpenFriendDetails(sender);
                };
                rootScene.OpenPopupScene(syncPopup);
            }
            else
            {
                OpenFriendDetails(sender);
            }
        }
        
        private void OpenFriendDetails(Delta.UserInterface.Base.BaseElement sender)
        {
            // The cloned tile mirrors this friend but hides its own details button, since it is
            // placed in the popup as its left card.
            FriendTile leftCard = rootScene.GetClonedTile<FriendTile>();
            leftCard.DisplayFriend = DisplayFriend;
            leftCard.ShowDetailsButton = false;
            Soulcraft.UI.Scenes.Popups.Menu.FriendDetailsPopup popup = detailsPopup as Soulcraft.UI.Scenes.Popups.Menu.FriendDetailsPopup;
            if (popup != null)
            {
                popup.LeftCard = leftCard;
                popup.DisplayFriend = DisplayFriend;
            }
            // The base call runs even if the popup is not a FriendDetailsPopup; only the card and
            // friend assignment are skipped.
            base.OnOpenDetailsPopup(sender);
        }
        
        public void OpenCharacterOverview(Delta.UserInterface.Base.BaseElement sender)
        {
        }
        
        /// <summary>
        /// Empty override: double-clicking this tile does nothing, in place of the base
        /// double-click handling.
        /// </summary>
        protected override void OnDoubleClicked()
        {
        }
    }
}
