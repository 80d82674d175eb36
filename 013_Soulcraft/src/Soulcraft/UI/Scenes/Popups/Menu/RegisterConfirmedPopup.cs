/*
 * Confirms a successful registration. It sets the header and hint text and adds a gold balance
 * tile to the left card panel showing the earlier balance plus the 16 gold bonus. The single right
 * button is relabeled OK and closes the popup through OnBack.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [HideFromEditor]
    [UICache]
    public class RegisterConfirmedPopup : BasePopupScene
    {
        private Panel leftCardPanel;
        private Label hintLabel;

        public RegisterConfirmedPopup() : this(false) { }

        public RegisterConfirmedPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
        {
            contentName = "SarielsHint";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            leftCardPanel = GetChild<Panel>("CardLeft", true);
            hintLabel = GetChild<Label>("HintLabel", true);
        }

        public override void Open()
        {
            base.Open();

            HeaderText = Localization.Get("popuphead_registersuccess");
            hintLabel.Text = Localization.Get("popuptext_registersuccess");

            GoldBalanceTile goldTile = rootScene.GetUIInstance<GoldBalanceTile>();
            goldTile.AssignReferences();
            goldTile.InitializeCustomElements();
            // The base is the current gold minus the 16 bonus granted in RegisterAccountPopup.
            // With 116 gold the tile shows 100 plus 16 added.
            goldTile.BaseGold = rootScene.AccountData.Gold - 16;
            goldTile.AddedGold = 16;
            goldTile.IsCancelType = false;
            leftCardPanel.Add(goldTile);

            // All earlier handlers are removed before OnConfirmed is attached, so repeated opens
            // do not stack handlers on slot 3.
            buttonBar[3].RemoveAllEventHandlers();
            rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue, 0, false);
            buttonBar[3].ButtonLabel.Text = Localization.Get("button_ok");
            buttonBar[3].Released += OnConfirmed;
        }

        private void OnConfirmed(BaseControl sender)
        {
            OnBack(sender);
        }
    }
}
