/*
 * An event with no payload that shows a localized game-full message box with an OK button, but
 * only when a root scene exists.
 */
using Delta.UserInterface.I18n;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI;

namespace Soulcraft.Multiplayer.Events
{
    public class GameFullEvent : BaseNetworkEvent
    {
        public override void Execute()
        {
            if (Program.RootScene != null)
            {
                Program.RootScene.ShowMessageBox(Localization.Get("messageheader_gamefull"), Localization.Get("messagetext_gamefull"), MessageBoxPopup.MessageButton.OK);
            }
        }
    }
}
