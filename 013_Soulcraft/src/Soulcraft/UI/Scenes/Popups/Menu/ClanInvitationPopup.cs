/*
 * Lets the player accept or decline a clan invitation that is shown as the left card. Open takes
 * the inviting clan from a ClanInvitationTile left card and binds the accept and decline buttons.
 * Either choice stores a clan command (JoinClan or LeaveClan) and then opens a SyncPopup; when
 * that closes, the Social page's clan subpage is opened and refreshed. Close removes the handlers
 * of both buttons.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Soulcraft.Social.ClanSystem;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Tiles;

    [UICache]
    [HideFromEditor]
    public class ClanInvitationPopup : BaseDetailPopup
    {
        /// <summary>
        /// Null until an Open finds a ClanInvitationTile as the left card; both handlers do nothing
        /// while it is null.
        /// </summary>
        private Clan invitingClan;

        public ClanInvitationPopup()
            : this(false)
        {
        }

        public ClanInvitationPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.Button1 | ButtonFlags.Button2 | ButtonFlags.Button4)
        {
        }

        public ClanInvitationPopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
            this.contentName = "PotionDetails";
            this.CloseOnDoubleClick = false;
        }

        public override void Open()
        {
            base.Open();
            this.HeaderText = Localization.Get("popuphead_clan_invitation");
            this.DetailText = Localization.Get("popuptext_clan_invitation");

            if (this.LeftCard != null)
            {
                var invitationTile = this.LeftCard as ClanInvitationTile;
                if (invitationTile != null)
                {
                    // The inviting clan comes from the invitation tile passed in as the left card.
                    this.invitingClan = invitationTile.DisplayClan;
                }
            }

            this.SetupButtons();
        }

        public override void Close()
        {
            base.Close();
            this.buttonBar[0].RemoveAllEventHandlers();
            this.buttonBar[1].RemoveAllEventHandlers();
        }

        private void SetupButtons()
        {
            this.buttonBar[0].RemoveAllEventHandlers();
            // The first slot accepts and the second declines; the third slot is hidden.
            this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Owned);
            this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_craft_accept");
            this.buttonBar[0].Released += this.OnAcceptInvitation;

            this.buttonBar[1].RemoveAllEventHandlers();
            this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.No);
            this.buttonBar[1].Released += this.OnDecline;

            this.buttonBar[2].Visible = false;
        }

        private void OnAcceptInvitation(BaseControl sender)
        {
            if (this.invitingClan != null)
            {
                this.rootScene.ClanContainer.Commands.JoinClan = this.invitingClan;
                this.SyncAndLeave();
            }
        }

        private void OnDecline(BaseControl sender)
        {
            if (this.invitingClan != null)
            {
                // Declining is sent as a LeaveClan command for the inviting clan.
                this.rootScene.ClanContainer.Commands.LeaveClan = this.invitingClan;
                this.SyncAndLeave();
            }
        }

        private void SyncAndLeave()
        {
            var popup = this.rootScene.GetUIInstance<SyncPopup>();
            popup.OpenDelegate = null;
            popup.SuccessSyncDelegate = null;
            // The close callback first clears itself so it runs only for this sync. It then closes
            // any open popup, switches to the social clan subpage and refreshes that page's
            // content.
            popup.CloseDelegate = p =>
                {
                    popup.CloseDelegate = null;
                    if (this.rootScene.IsAnyPopupOpen())
                    {
                        this.rootScene.ClosePopupScene();
                    }

                    this.rootScene.SwitchTab(typeof(Soulcraft.UI.Scenes.Pages.MainPages.SocialPage), typeof(Soulcraft.UI.Scenes.Pages.SubPages.SocialClanPage));
                    var page = this.rootScene.GetActivePage() as SocialPage;
                    if (page != null)
                    {
                        page.GetActiveSubPage().UpdatePageContent();
                    }
                };

            // This popup is closed before the sync popup opens, because only one popup scene is
            // open at a time.
            if (this.rootScene.IsAnyPopupOpen())
            {
                this.rootScene.ClosePopupScene();
            }

            this.rootScene.OpenPopupScene(popup);
        }
    }
}
