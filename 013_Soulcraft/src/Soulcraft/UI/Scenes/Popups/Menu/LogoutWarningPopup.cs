/*
 * Asks the player to confirm logging out, with the first bar button set up as the logout action.
 * Confirming signs out of the authenticator, flags both the authenticator and the account data for
 * saving, and then runs the normal back action.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Buttons;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class LogoutWarningPopup : WarningPopup
    {
        public LogoutWarningPopup() : this(false)
        {
        }

        public LogoutWarningPopup(bool constructFromContent) : base(constructFromContent)
        {
        }

        public override void Open()
        {
            base.Open();
            DetailText = Localization.Get("popuptext_confirm_logout");

            if (buttonBar != null && buttonBar[0] != null)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Logout);
                buttonBar[0].Released += OnLogouConfirmed;
            }

        }

        void OnLogouConfirmed(BaseControl sender)
        {
            rootScene.Authenticator.SignOut();
            rootScene.SaveAuthenticator = true;
            rootScene.SaveAccountData = true;

            OnBack(sender);
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            // After the base references are assigned, the first button slot is replaced with the
            // child named ButtonRight0.
            buttonBar[0] = GetChild<ActionButton>("ButtonRight0", true);
        }
    }
}
