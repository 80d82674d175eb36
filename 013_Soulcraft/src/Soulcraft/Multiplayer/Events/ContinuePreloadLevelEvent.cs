/*
 * A signal with no payload that makes an active LoadingScene resume preloading. GetLevelEntities
 * queues it last. If no LoadingScene is active, it only logs a warning.
 */
using Delta.Utilities.Helpers;
using Soulcraft.UI.Scenes;

namespace Soulcraft.Multiplayer.Events
{
    public class ContinuePreloadLevelEvent : BaseNetworkEvent
    {
        public ContinuePreloadLevelEvent()
        {
        }

        public override void Execute()
        {
            if (Program.OverrideScene is LoadingScene loadingScene)
            {
                loadingScene.ContinuePreloading();
            }
            else Log.Warning("Loading scene not found, could not execute ContinuePreloadLevelEvent");
        }
    }
}
