/*
 * Lets the player claim the gold stored in the vault, or sends them to become a gold member. On
 * Open, button slot 0 is set up by account status: premium accounts get a Free button that claims
 * the vault, and others get a Goldmember button that opens the gold packs page. Claiming moves the
 * vault gold into the account's gold, marks the account to be saved, refreshes the gold rewards
 * page and then leaves through OnBack.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    #region Using Statements


    using Delta.InputSystem;
    using Delta.Platforms;
    using Delta.Rendering;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.UserInterface.Materials;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Tracker;

    using Soulcraft.Entities;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Notifications;
    using Soulcraft.UI.Notifications.Tutorial;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups;
    using Soulcraft.UI.Scenes.Popups.Base;

    #endregion Using Statements


    [HideFromEditorAttribute]
    [UICache]
    public class VaultInfoPopup : BaseDetailPopup
    {
        #region Constructors

        public VaultInfoPopup()
            : this(false)
        {
        }

        public VaultInfoPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.Right | ButtonFlags.Left)
        {
        }

        public VaultInfoPopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
            // Uses the "QuestDetails" content layout.
            this.contentName = "QuestDetails";
        }

        #endregion Constructors

        #region Methods

        public override void Open()
        {
            base.Open();

            // Slot 0 may be null, in which case no button is set up. Its handlers are cleared
            // before one is added, so opening again does not add handlers on top of each other.
            if (this.buttonBar[0] != null)
            {
                if (this.rootScene.AccountData.Premium)
                {
                    this.buttonBar[0].RemoveAllEventHandlers();
                    this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Free);
                    this.buttonBar[0].Released += this.OnClaimVault;
                }
                else
                {
                    this.buttonBar[0].RemoveAllEventHandlers();
                    this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Goldmember);
                    this.buttonBar[0].Released += this.OnBecomeGoldmember;
                }
            }
        }

        private void OnBecomeGoldmember(BaseControl sender)
        {
            this.rootScene.ClosePopupScene();
            // The popup is closed first, and then the gold packs subpage of the gold tab is
            // opened.
            this.rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
	   }

        private void OnClaimVault(BaseControl sender)
        {
            // Vault gold is added and then set to zero; for example Gold 100 with VaultGold 40
            // becomes Gold 140 and VaultGold 0. The save flag makes the new totals persist, and
            // the rewards page is refreshed to show them.
            this.rootScene.AccountData.Gold += this.rootScene.AccountData.VaultGold;

            this.rootScene.AccountData.VaultGold = 0;

            this.rootScene.SaveAccountData = true;

            this.rootScene.GetUIInstance<GoldRewardsPage>().UpdatePageContent();

            this.OnBack(sender);
        }

        #endregion Methods
    }
}
