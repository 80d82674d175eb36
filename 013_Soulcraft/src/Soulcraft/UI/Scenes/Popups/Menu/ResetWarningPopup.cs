/*
 * Warns before resetting the current character. Confirming replaces it in the account's character
 * list with a fresh default angel that keeps the old name. Premium accounts reset for free; other
 * accounts pay ShopHelper.CharacterCreationCosts in gold, and the button is disabled when the
 * balance is too low. On success the new character gets Sariel's offer and a chest offer, becomes
 * the last played character and the active player, and the account is marked for saving.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Player;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class ResetWarningPopup : WarningPopup
    {
        private ActionButton confirmResetButton;

        public ResetWarningPopup() : this(false) { }

        public ResetWarningPopup(bool constructFromContent) : base(constructFromContent) { }

        public override void AssignReferences()
        {
            base.AssignReferences();

            // Slot 0 is bound to the child control "ButtonRight0", replacing whatever the base
            // placed there.
            buttonBar[0] = GetChild<ActionButton>("ButtonRight0", true);
        }

        public override void Open()
        {
            base.Open();

            DetailText = Localization.Get("popuptext_reset_char");

            if (buttonBar != null && buttonBar[0] != null)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Reset, 0, false);
                // Without premium the button becomes a gold button labeled with the cost, for
                // example "<reset text> 500" for a cost of 500. It is enabled only when gold is at
                // least the cost, compared as long.
                if (!rootScene.AccountData.Premium)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold);
                    buttonBar[0].ButtonLabel.Text = Localization.Get("button_reset_char")+ " " + ShopHelper.CharacterCreationCosts;
                    buttonBar[0].Enable = ((long)rootScene.AccountData.Gold) >= ShopHelper.CharacterCreationCosts;
                }
                buttonBar[0].Released += OnResetConfirmed;
            }
        }


        private void OnResetConfirmed(BaseControl sender)
        {
            if (Character != null)
            {
                bool isAvailable = rootScene.AccountData.Premium;

                if (!isAvailable)
                {
                    // rootScene.BuyForGold's result decides whether the reset goes ahead. If it
                    // fails, nothing changes and the popup still closes.
                    isAvailable = rootScene.BuyForGold(ShopHelper.CharacterCreationCosts, 23);
                }

                if (isAvailable)
                {
                    BasePlayer newCharacter = null;
                    AccountData accountData = rootScene.AccountData;

                    // The switch has only a default case, so every race is replaced by
                    // Angel.DefaultAngel.
                    switch (Character.Race)
                    {
                        default: newCharacter = Angel.DefaultAngel; break;

                    }
                    newCharacter.Name = Character.Name;

                    ShopHelper.CreateSarielsOffer(newCharacter);
                    newCharacter.GenerateChestOffer = true;
                    // The new character generates its own offers, and Sariel's offer is held back
                    // on the root scene.
                    rootScene.AllowSarielOffer = false;

                    // Removing and re-adding puts the new character at the end of the list. The
                    // loop finds its index: resetting the first of three characters leaves it at
                    // index 2, so LastPlayedCharakterId becomes 2.
                    accountData.CharacterList.Remove(Character);
                    accountData.CharacterList.Add(newCharacter);

                    int selected = 0;

                    for (int i = 0; i < accountData.CharacterList.Count; i++)
                    {
                        if (accountData.CharacterList[i] == newCharacter)
                        {
                            selected = i;
                            break;
                        }
                    }
                    accountData.LastPlayedCharakterId = selected;

                    newCharacter.PrepareStartLevel();

                    rootScene.Player = newCharacter; // Switch player first

                    rootScene.AccountData = accountData; //Switch after !!
                    rootScene.SaveAccountData = true;
                }
            }
            else
            {
                Delta.Utilities.Helpers.Log.Warning("Trying to reset a null player!", false);
            }

            // Reached after a reset, a failed purchase or a null character alike.
            OnBack(sender);
        }
    }
}
