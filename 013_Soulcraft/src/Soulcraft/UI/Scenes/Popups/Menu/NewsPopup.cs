/*
 * Shows a news entry whose first button opens the page at URL through the window's OpenWebsite
 * call; the button is hidden when URL is empty.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using static BralaVan.Application;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class NewsPopup : BaseDetailPopup
    {
        /// <summary>
        /// Empty by default, and Open reads it once to decide whether the details button is shown,
        /// so it must be set before Open.
        /// </summary>
        public string URL { get; set; }

        public NewsPopup() : this(false)
        {
        }

        public NewsPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Close | ButtonFlags.Login)
        {
            contentName = "BuyGoldPack";
            URL = "";
        }

        public override void Open()
        {
            base.Open();
            // Close takes every handler off the buttons, so each opening attaches it again.
            buttonBar[0].Released += OpenURL;

            if (URL != "")
            {
                buttonBar[0].Visible = true;
            }
            else
            {
                buttonBar[0].Visible = false;
            }

        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            buttonBar[0].ActionState = ActionButtonState.Read;
            // The button state and label are set once here when references are assigned, not on
            // each open.
            buttonBar[0].ButtonLabel.Text = "#button_details";
        }

        private void OpenURL(BaseElement sender)
        {
            Window.OpenWebsite(URL);
        }
    }
}
