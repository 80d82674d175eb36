/*
 * Runs locally when a client joins a hosted game. It is never serialized, and both stream methods
 * throw. Inside a GameScene it informs the scene and the MultiplayerSystem, then queues a
 * PrepareLevelEvent with the hosted level and the local player, which starts the join sequence.
 */
using System;
using System.IO;
using Delta.Utilities.Helpers;
using Soulcraft.UI.Scenes;

namespace Soulcraft.Multiplayer.Events
{
    public class ClientConnectedEvent : BaseNetworkEvent
    {
        /// <summary>
        /// The joining client's name, passed on to GameScene.ClientConnected.
        /// </summary>
        public string clientName;

        public ClientConnectedEvent()
            : this("")
        {
        }

        public ClientConnectedEvent(string clientName)
        {
            this.clientName = clientName;
        }

        public override void Execute()
        {
            // If no GameScene is the override scene, nothing is queued and only a warning is
            // logged.
            if (Program.OverrideScene is GameScene gameScene)
            {
                gameScene.ClientConnected(clientName);

                MultiplayerSystem.Instance.ClientConnected();

                // Setup initial level for second player

                // Execute PrepareLevelEvent

                PrepareLevelEvent _event = new PrepareLevelEvent(MultiplayerSystem.Instance.HostedLevel, Program.RootScene.Level.Player);
                MultiplayerSystem.Instance.EventManager.AddSendEvent(_event);
            }
            else Log.Warning("No gamescene exists? Can not execute event!");
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            throw new NotImplementedException("This is not a real Network event! Do not try to send this over network!");
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            throw new NotImplementedException("This is not a real Network event! Do not try to send this over network!");
        }
    }
}
