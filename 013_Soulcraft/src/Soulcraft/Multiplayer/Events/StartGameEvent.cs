/*
 * Carries no payload. On execution, it marks the client as ready when the current override scene
 * is a game scene, and otherwise only logs a warning.
 */
using Delta.Utilities.Helpers;
using Soulcraft.UI.Scenes;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    public class StartGameEvent : BaseNetworkEvent
    {
        #region Public Methods
        
        public override void Execute()
        {
            if (Program.OverrideScene is GameScene gameScene)
            {
                // ClientReady runs on the scene before the shared ClientsReady flag is set.
                gameScene.ClientReady();

                MultiplayerSystem.Instance.ClientsReady = true;
            }
            else
            {
                Log.Warning("Could not execute StartGameEvent, GameScene not found!", false);
            }
        }

        #endregion
    }
}
