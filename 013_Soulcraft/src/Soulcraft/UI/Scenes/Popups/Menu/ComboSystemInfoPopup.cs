/*
 * Info popup that shows a headline and a text about the combo system, built from the SarielsHint
 * content with only the right button.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    class ComboSystemInfoPopup : BaseDetailPopup
    {
        private Label popupHead;
        private Label popupText;

        public ComboSystemInfoPopup() : this(false)
        {
        }

        public ComboSystemInfoPopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Right)
        {
            this.contentName = "SarielsHint";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            this.popupHead = GetChild<Label>("Headline", true);

            this.popupText = GetChild<Label>("HintLabel", true);
        }

        public override void Open()
        {
            // Both texts are looked up from Localization on every Open, after the base opening, so
            // the labels found in AssignReferences must exist by then.
            base.Open();

            this.popupHead.Text = Localization.Get("tilehead_combo_system_info");
            this.popupText.Text = Localization.Get("popuptext_combo_system_info");
        }
    }
}
