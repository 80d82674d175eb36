/*
 * Confirms leaving a clan and then passes the request to a sync popup. Open sets the texts, clears
 * and rebinds the confirm button, and turns button slot 3 into a cancel button. Close clears the
 * confirm button's handlers again. On confirm, DisplayClan is written into the clan container's
 * leave command, this popup is closed and the sync popup is opened. Only after a successful sync
 * does the sync popup's close callback close the remaining popup and switch to the clan tab of the
 * social page.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Social.ClanSystem;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [HideFromEditor]
    [UICache]
    public class LeaveClanPopup : BasePopupScene
    {
        /// <summary>
        /// Looked up from the loaded content in AssignReferences.
        /// </summary>
        private Label hintLabel;
        /// <summary>
        /// The right-hand button of the content; it may be null, which is why every use is guarded.
        /// </summary>
        private ActionButton confirmDeleteButton;

        /// <summary>
        /// The clan that OnLeaveClan puts into the leave command, so it must be set before the
        /// player confirms.
        /// </summary>
        public Clan DisplayClan { get; set; }

        #region constructors

        public LeaveClanPopup() : this(false)
        {
        }

        public LeaveClanPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Right)
        {
        }

        public LeaveClanPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
        {
            contentName = "WarningDelete";
        }

        #endregion constructors

        #region popup related methods

        public override void AssignReferences()
        {
            base.AssignReferences();

            hintLabel = GetChild<Label>("HintLabel", true);
            confirmDeleteButton = GetChild<ActionButton>("ButtonRight0", true);
        }

        public override void Open()
        {
            base.Open();

            HeaderText = Localization.Get("popuphead_leave_clan");

            hintLabel.Text = Localization.Get("popuptext_leave_clan");

            if (confirmDeleteButton != null)
            {
                // Clearing before binding keeps repeated opens from stacking OnLeaveClan handlers.
                confirmDeleteButton.RemoveAllEventHandlers();
                confirmDeleteButton.ButtonLabel.Text = Localization.Get("button_leave_clan");
                confirmDeleteButton.Released += OnLeaveClan;
            }

            rootScene.SetupButton(buttonBar[3], ActionButtonState.Back, 0, false);
            buttonBar[3].ButtonLabel.Text = Localization.Get("button_cancel");
        }

        public override void Close()
        {
            base.Close();
            if (confirmDeleteButton != null)
            {
                confirmDeleteButton.RemoveAllEventHandlers();
            }
        }

        #endregion popup related methods

        private void OnLeaveClan(BaseControl sender)
        {
            // Captured by the callbacks below; only the success callback sets it to true.
            bool syncSuccessful = false;

            rootScene.ClanContainer.Commands.LeaveClan = DisplayClan;

            // show sync popup
            SyncPopup syncPopup = rootScene.GetUIInstance<SyncPopup>();
            // Removes any failure handler that was previously assigned on this sync popup.
            syncPopup.FailedSyncDelegate = null;
            syncPopup.SuccessSyncDelegate = () =>
            {
                syncSuccessful = true;
            };
            // Unhooks itself first so it runs once per leave request. After a failed sync it does
            // nothing further.
            syncPopup.CloseDelegate = (popupScene) =>
            {
                syncPopup.CloseDelegate = null;
                if (syncSuccessful && rootScene.IsAnyPopupOpen())
                {
                    // close leaveclanpopup
                    rootScene.ClosePopupScene();
                    // switch to social clan tab
                    rootScene.SwitchTab(typeof(SocialPage), typeof(SocialClanPage));
                }
            };

            // Closes this confirmation popup before the sync popup is shown.
            if (rootScene.IsAnyPopupOpen())
            {
                rootScene.ClosePopupScene();
            }

            rootScene.OpenPopupScene(syncPopup);
        }
    }
}
