/*
 * An event with no payload that calls the active GameScene's OnBuyReviveClicked with null. Without
 * a GameScene it only logs a warning.
 */
using Soulcraft.UI.Scenes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Multiplayer.Events
{
    public class RevivePlayerEvent : BaseNetworkEvent
    {
        public override void Execute()
        {
            if (Program.OverrideScene is GameScene gameScene)
            {
                gameScene.OnBuyReviveClicked(null);
            }
            else
            {
                Log.Warning("Can not execute RevivePlayerEvent. GameScene is null!");
            }
        }
    }
}
