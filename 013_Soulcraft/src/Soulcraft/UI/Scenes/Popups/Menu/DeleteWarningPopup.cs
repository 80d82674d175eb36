/*
 * Asks for confirmation before deleting a character. The right-hand button from the layout becomes
 * slot 0 of the button bar. Confirming removes the popup's Character from the account's character
 * list, marks the account for saving and then goes back.
 */
using Delta.UserInterface.Controls;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class DeleteWarningPopup : WarningPopup
    {
        private ActionButton confirmDeleteButton;

        public DeleteWarningPopup() : this(false) { }

        public DeleteWarningPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.RightLeft)
        {

        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            confirmDeleteButton = this.GetChild<ActionButton>("ButtonRight0", true);
            // Subscribed here rather than in Open, so repeated openings do not add the handler
            // again.
            confirmDeleteButton.Released += OnDeleteConfirmed;
            buttonBar[0] = confirmDeleteButton;
        }

        public override void Open()
        {
            base.Open();

            DetailText = Localization.Get("popuptext_delete_char");
            rootScene.SetupButton(confirmDeleteButton, ActionButtonState.Delete, 0L, true);
        }

        private void OnDeleteConfirmed(BaseControl sender)
        {
            // A null Character is only logged as a warning; the popup still goes back afterwards.
            if (Character != null)
            {
                rootScene.AccountData.CharacterList.Remove(Character);
                rootScene.SaveAccountData = true;
            }
            else
            {
                Log.Warning("Trying to delete a null player!",false);
            }

            OnBack(sender);
        }
    }
}
